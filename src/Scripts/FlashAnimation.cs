/*
 * Flashes the normal text colour of SimpleUIObj instances back and forth between two colours.
 * StartFlash creates or reconfigures one entry per object: it reuses the active entry, or recycles
 * a pooled entry, and only then allocates a new one. The owner must call Update once per frame so
 * every active entry advances by Time.deltaTime. Entries that finish or are stopped move to the
 * free list, and a stopped entry gets col1 back.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class FlashAnimation{
    protected List<FlashData> flashList;
    protected List<FlashData> freeList;
	[System.Serializable]
	public class FlashData{
		public SimpleUIObj obj;
		public Color col1;
		public Color col2;
        public int frameCnt;
        public int circleCnt;

        private int currFrameIndex;
        private float tmpTiming;
        private float timePerFrame;
        private int currCircleIndex;

        /// <summary>
        /// By default a cycle has 24 frames, and circleCnt -1, which IsLoop treats as repeating
        /// without end.
        /// </summary>
        public FlashData(){
            frameCnt = 24;
            circleCnt = -1;
        }
        public virtual void Reset(){
            currFrameIndex = 0;
            tmpTiming = 0;
            // frameCnt frames share one second, so each cycle lasts about one second; with 24
            // frames each frame lasts about 0.0417 s, giving 12 col1-to-col2 round trips per
            // cycle.
            timePerFrame = 1 / (float)frameCnt;
            currCircleIndex = 0;
        }
        public virtual bool IsLoop{
            get{
                return circleCnt == -1;
            }
        }
        public virtual bool IsFinish{
            get{
                if(IsLoop)
                    return false;
                else{
                    // circleCnt counts completed cycles, so with circleCnt 3 the entry finishes
                    // after three full passes through frameCnt frames.
                    return currCircleIndex >= circleCnt;
                }
            }
        }
        public virtual void Stop(){
            Reset();
            SetUIObjectColor(obj, col1);
        }
        public virtual void Update(){
            if(!IsLoop && IsFinish){
                SetUIObjectColor(obj, col1);
                return;
            }
            // Even frames fade from col1 toward col2 and odd frames fade back. The blend factor is
            // the elapsed frame time over the frame length, and InterpolationColor clamps it.
            int rm = currFrameIndex % 2;
            if(rm == 0)
                SetUIObjectColor(obj, InterpolationColor(col1, col2, tmpTiming/(timePerFrame)));
            else
                SetUIObjectColor(obj, InterpolationColor(col2, col1, tmpTiming/(timePerFrame)));
            tmpTiming += Time.deltaTime;
            // At most one frame advances per call, even if deltaTime spans several frames, and any
            // leftover time is dropped when tmpTiming resets.
            if(tmpTiming >= timePerFrame){
                if(currFrameIndex == frameCnt - 1){
                    currFrameIndex = 0;
                    currCircleIndex ++;
                }else{
                currFrameIndex ++;
                }
                tmpTiming = 0;
            }
        }
	}
    public FlashAnimation(){
        flashList = new List<FlashData>();
        freeList = new List<FlashData>();
        flashList.Clear();
        freeList.Clear();
    }
    public static void SetUIObjectColor(SimpleUIObj obj, Color color){
        // The style is written only when the colour actually differs.
        if(!object.Equals(obj.mystyle.normal.textColor, color))
            obj.mystyle.normal.textColor = color;
    }
    public static Color InterpolationColor(Color col1, Color col2, float factor){
        factor = Mathf.Clamp01(factor);
        // Linear blend of every channel, alpha included; a factor of 0.25 gives 75% col1 plus 25%
        // col2.
        return col1 * (1 - factor) + col2 * factor;
    }
    public virtual void StartFlash(SimpleUIObj obj, Color col1, Color col2, int frameCnt, int circleCnt){
        // Lookup order is an active entry for obj, then a pooled one moved back to the active
        // list, then a new entry. Every setting is then overwritten, and Reset recomputes
        // timePerFrame.
        var data = GetFromFlashList(obj);
        if(data == null){
            data = GetFromFreeList(obj);
            if(data != null){
                freeList.Remove(data);
                flashList.Add(data);
            }
        }
        if(data == null){
            data = new FlashData();
            flashList.Add(data);
        }
        data.obj = obj;
        data.col1 = col1;
        data.col2 = col2;
        data.frameCnt = frameCnt;
        data.circleCnt = circleCnt;
        data.Reset();
    }
    public virtual void StopFlash(SimpleUIObj obj){
        var len = flashList.Count;
        for(int i = 0; i < len; i++){
            if(flashList[i].obj == obj){
                flashList[i].Stop();
                freeList.Add(flashList[i]);
                // Stepping i and len back re-examines the element that shifted into slot i, so
                // every entry for obj is stopped.
                flashList.Remove(flashList[i]);
                i--;
                len--;
            }
        }
    }
    public virtual void Clear(){
        // Drops active and pooled entries without restoring any colours.
        flashList.Clear();
        freeList.Clear();
    }
    public virtual FlashData GetFromFlashList(SimpleUIObj obj){
        FlashData data = null;
        for(int i = 0; i < flashList.Count; i++){
            if(flashList[i].obj == obj){
                data = flashList[i];
                break;
            }
        }
        return data;
    }
    public virtual FlashData GetFromFreeList(SimpleUIObj obj){
        FlashData data = null;
        for(int i = 0; i < freeList.Count; i++){
            if(freeList[i].obj == obj){
                data = freeList[i];
                break;
            }
        }
        return data;
    }
	/// <summary>
	/// Advances each active entry once. An entry whose IsFinish is then true moves to freeList,
	/// with the same index adjustment as StopFlash; looping entries stay until StopFlash.
	/// </summary>
	public virtual void Update () {
        if(flashList.Count == 0)
            return;
        var len = flashList.Count;
        for(int i = 0; i < len; i++){
            flashList[i].Update();
            if(flashList[i].IsFinish){
                freeList.Add(flashList[i]);
                flashList.Remove(flashList[i]);
                i--;
                len--;
            }
        }
	}
}
