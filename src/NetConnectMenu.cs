/*
 * Draws a loading overlay: a half-transparent black backdrop, a frame-by-frame animation centered
 * on a 640 by 960 layout, and a localized caption beneath it. Update cycles the frames preloaded
 * in Init. The caption is filled lazily during drawing once localized strings become available.
 */
using System;
using Boo.Lang;
using KBN;
using UnityEngine;

[System.Serializable]
	public class NetConnectMenu : Menu
	{
		public SimpleLabel bgLabel;
		public SimpleLabel aniLabel;
		public SimpleLabel loadTextLabel;
		public int aniFramCnt = 8;
		
		[NonSerialized]
		const string LoadingTextKey = "MainChrome.Loadingddd";
		private int aniIdx;
		UnityScript.Lang.Array imgs;
		private float frameTimeCtrl=0;
		public override void Init()
		{
			imgs = new UnityScript.Lang.Array(aniFramCnt);
			for(int i=0;i<aniFramCnt;i++){
				imgs[i] = TextureMgr.instance().LoadTexture("load_"+(i+1),TextureType.LOADING);
			}
			bgLabel.alpha = 0.5f;
			
			aniLabel.image = imgs[0] as Texture;
			// Integer division centers the first frame, so an image 128 wide gets x = 256.
			aniLabel.rect = new Rect((float)((640-aniLabel.image.width)/2),(float)((960-aniLabel.image.height)/2),aniLabel.image.width,aniLabel.image.height);
			
			loadTextLabel.txt = string.Empty;
			loadTextLabel.rect = new Rect(0,aniLabel.rect.y+aniLabel.rect.height,640,30);
		}
		
		
		public override void OnPush(object param)
		{
		}
		
		public override void Update()
		{
			// At most one frame advances per call, and each step adds 0.1s, so lag carries over. A
			// 0.25s update leaves -0.15, and the next call advances again.
			frameTimeCtrl -= Time.deltaTime;
			if(frameTimeCtrl >= 0) return;
			//动态图片
			aniIdx++;
			if(aniIdx >=  aniFramCnt)
				aniIdx=0;
			aniLabel.image = imgs[aniIdx] as Texture;
			frameTimeCtrl+=0.1f;
		}
		
		
		public override void DrawItem()
		{
			var c = GUI.color;
			GUI.color = new Color(0, 0, 0, bgLabel.alpha);
			bgLabel.Draw();
			GUI.color = c;
			aniLabel.Draw();
			CheckLoadingText();
			loadTextLabel.Draw();
		}

		void CheckLoadingText()
		{
			// Once the caption is set, it is never looked up again; until then, each draw retries.
			if (!string.IsNullOrEmpty(loadTextLabel.txt))
				return;
			
			if (!Datas.IsStringReady())
				return;

			loadTextLabel.txt = Datas.getArString(LoadingTextKey);
		}

		public override void DrawBackground()
		{
		}
	}
