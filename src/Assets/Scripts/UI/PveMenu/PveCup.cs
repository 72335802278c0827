/*
 * Cup label that inflates like its BlowUpLabel base and shows a rotating light behind it once the
 * inflation ends.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PveCup : BlowUpLabel{
	[SerializeField]Label cupLight;
    [SerializeField]float alphaSpeed;                  //透明度速度
    float curAlpha;                 //当前透明度
    LIGHT_TYPE lightType;
    Rotate m_rotate;                                   //背景闪光动画
    [SerializeField]float rotateSpeed;

    [System.Serializable]
    public enum LIGHT_TYPE{
        NONE,
        LIGHT,
        DARK,
    }
	
	public override void Init ()
	{
		base.Init ();
        // The light is loaded and hidden here; End makes it visible.
        cupLight.setBackground("payment_light",TextureType.DECORATION);
        cupLight.SetVisible(false);
        m_rotate = new Rotate();
        m_rotate.init(cupLight, EffectConstant.RotateType.Continue, Rotate.RotateDirection.CLOCKWISE, 0, 0);
        m_rotate.playEffect();

        curAlpha = 0;
        lightType = LIGHT_TYPE.NONE;
	}
	
	public override int Draw ()
	{
        float GUIAlpha = GUI.color.a;
        //cupLight
        m_rotate.rotateMultiple = (int)rotateSpeed;
        m_rotate.drawItems();
        
        base.Draw ();
		return 0;
	}
	
	public override void Update ()
	{
        base.Update();
        // The light only turns once the base reaches OVER.
        if (labelState == LABEL_STATE.OVER)
        {
            m_rotate.updateEffect();
        }
	}


    public override void End()
    {
        base.End();

        cupLight.SetVisible(true);
        curAlpha = 0;
        lightType = LIGHT_TYPE.LIGHT;
    }

	public override void Begin ()
	{
		//音效
		SoundMgr.instance().PlayEffect("kbn_pve_newrecord", "Audio/Pve/");
 
        // Sets the state directly after the sound instead of calling base.Begin.
        labelState = LABEL_STATE.BLOW_UP;
    }
}
