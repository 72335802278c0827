/*
 * Sends knight gear saves, gear mounts, skill unlocks and gear list requests through UnityNet, and
 * updates GearManager's GearWeaponry with the results. Saves and mounts are queued. Update sends
 * at most one of each every half second and skips entries already waiting. Success handlers resync
 * GearWeaponry, and error handlers reparse it and show an error. Unlock results go to OnUnLockOK
 * before the arm's level and experience fields are overwritten.
 */
using KBN;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;


[Serializable]
public class GearNet
{
    /// <summary>
    /// Created when the class loads; Instance always returns this same object.
    /// </summary>
    [NonSerialized]
    private static GearNet sInstance = new GearNet();

    private Queue<Knight> knights;

    private double time;

    private Queue<Arm> mounts;

    public ICallable OnUnLockOK;

    public ICallable OnUnLockNotOK;

    public ICallable OnAfterKnightError;

    public GearNet()
    {
        knights = new Queue<Knight>();
        mounts = new Queue<Arm>();
    }

    public static GearNet Instance()
    {
        return sInstance;
    }

    public virtual void Update()
    {
        // Frame time accumulates until 0.5 seconds have passed. The timer then resets, and at most
        // one knight and one arm are taken from the queues.
        time += Time.deltaTime;
        if (time < 0.5f)
        {
            return;
        }
        time = 0f;
        if (!RuntimeServices.EqualityOperator(knights, null) && knights.Count > 0)
        {
            Knight knight = knights.Dequeue();
            if (!RuntimeServices.EqualityOperator(knight, null))
            {
                KnightGearSave(knight);
            }
        }
        if (!RuntimeServices.EqualityOperator(mounts, null) && mounts.Count > 0)
        {
            Arm arm = mounts.Dequeue();
            if (!RuntimeServices.EqualityOperator(arm, null))
            {
                knightGearMount(arm);
            }
        }
    }

    public virtual void EnKnightQueue(Knight knight)
    {
        // A knight already waiting in the queue is not added again, so several changes before
        // sending produce one save.
        if (!knights.Contains(knight))
        {
            knights.Enqueue(knight);
        }
    }

    public virtual void EnMountQueue(Arm arm)
    {
        if (!mounts.Contains(arm))
        {
            mounts.Enqueue(arm);
        }
    }

    public virtual void knightGearList()
    {
        // The list is cleared before the request. getArmsListOK then parses the reply into it and
        // initializes GearReport.
        GearManager.Instance().GearWeaponry.Clear();
        UnityNet.knightGearList(new CompilerGenerated.uh(getArmsListOK));
    }

    private void getArmsListOK(HashObject seed)
    {
        ((IParser)GearManager.Instance().GearWeaponry).Parse(seed);
        GearReport.Instance().Init();
    }

    public virtual void KnightGearSave(Knight knight)
    {
        UnityNet.KnightGearSave(knight, new CompilerGenerated.uh(gearKnightSave), new CompilerGenerated.ur(gearKnightUnSave));
    }

    private void gearKnightSave(HashObject seed)
    {
        GearManager.Instance().GearWeaponry.SynSeed();
    }

    private void gearKnightUnSave(string msg, string errorCode)
    {
        // Clicking OK on this error runs ClickError, which reparses GearWeaponry and calls
        // OnAfterKnightError if it is set.
        ErrorMgr.instance().PushError(string.Empty, KBN.Datas.getArString("Error.err_3121"), false, KBN.Datas.getArString("Common.OK"), new CompilerGenerated.ug(ClickError));
    }

    private void ClickError()
    {
        GearManager.Instance().GearWeaponry.Parse();
        if (!RuntimeServices.EqualityOperator(OnAfterKnightError, null))
        {
            OnAfterKnightError.Call(new object[0]);
        }
    }

    public virtual void knightGearMount(Arm arm)
    {
        if (!RuntimeServices.EqualityOperator(arm, null) && !RuntimeServices.EqualityOperator(arm.Skills, null))
        {
            int playerID = arm.PlayerID;
            // Takes each skill's Stone in order. Skills with stones 5, 0 and 7 send [5, 0, 7] with
            // the arm's PlayerID.
            int[] array = new int[arm.Skills.Count];
            for (int i = 0; i < arm.Skills.Count; i++)
            {
                array[i] = arm.Skills[i].Stone;
            }
            knightGearMount(playerID, array);
        }
    }

    private void knightGearMount(int uniqId, int[] ids)
    {
        UnityNet.knightGearMount(uniqId, ids, new CompilerGenerated.uh(MountOK), new CompilerGenerated.ur(MountError));
    }

    private void MountOK(HashObject seed)
    {
        GearManager.Instance().GearWeaponry.SynSeed();
    }

    private void MountError(string msg, string errorCode)
    {
        GearManager.Instance().GearWeaponry.Parse();
        // The text key is built from the server's code, so code 3121 looks up "Error.err_3121".
        ErrorMgr.instance().PushError(string.Empty, KBN.Datas.getArString($"Error.err_{errorCode}"));
    }

    public virtual void knightGearUnlockSkill(int uniqId, int[] ids)
    {
        // Failure goes directly to OnUnLockNotOK as it is set at the time of the call.
        UnityNet.knightGearUnlockSkill(uniqId, ids, new CompilerGenerated.uh(UnlockOK), OnUnLockNotOK);
    }

    private void UnlockOK(HashObject seed)
    {
        // Both uniqId and currentExp must be present, and arms not found in GearWeaponry are
        // ignored.
        if (!RuntimeServices.EqualityOperator(seed["uniqId"], null) && !RuntimeServices.EqualityOperator(seed["currentExp"], null))
        {
            int num = _Global.INT32(seed["uniqId"]);
            Arm arm = GearManager.Instance().GearWeaponry.GetArm(num);
            if (!RuntimeServices.EqualityOperator(arm, null))
            {
                double num2 = _Global.INT32(seed["currentExp"]);
                if (!RuntimeServices.EqualityOperator(OnUnLockOK, null))
                {
                    // Called before the fields below change, so the arguments are the id, the old
                    // Experence and the new experience.
                    OnUnLockOK.Call(new object[3]
                    {
                        num,
                        arm.Experence,
                        num2
                    });
                }
                arm.StarLevel = _Global.INT32(seed["currentLevel"]);
                arm.Experence = _Global.INT32(seed["currentExp"]);
                arm.ToExperence = _Global.INT32(seed["toExp"]);
                arm.SynSeed();
            }
        }
    }
}
