/*
 * A popup that offers to create or join an alliance, shown above a JoinAllianceDes description in
 * its PopMenu layout. Init sets the localized button labels and wires the clicks. Each click
 * closes the popup and then passes an operation name to the JoinAllianceTip singleton. OnPush
 * sizes the description before it is laid out, and OnPopOver clears its tip items.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class JoinAlliancePopupMenu : PopMenu
{
    #region Property
    public Button createAllianceBtn;
    public Button joinAllianceBtn;
    public JoinAllianceDes joinAllianceObj;
    #endregion

    #region Public method


    public override void Init ()
    {
        base.Init ();

        createAllianceBtn.Init();
        joinAllianceBtn.Init();

        joinAllianceObj.Init();

        this.createAllianceBtn.txt = KBN.Datas.getArString("AllianceJoiner.CreateAllianceBtn");
        this.joinAllianceBtn.txt  = KBN.Datas.getArString("AllianceJoiner.JoinAllianceBtn");

        this.createAllianceBtn.OnClick = new System.Action(handleCreateBtn);
        this.joinAllianceBtn.OnClick = new System.Action(handleJoinsBtn);
    }

    void handleCreateBtn()
    {
        this.close();
        JoinAllianceTip.getInstance().handleOperation("createAlli");
    }

    void handleJoinsBtn()
    {
        this.close();
        JoinAllianceTip.getInstance().handleOperation("joinAlli");
    }


    public override void DrawItem ()
    {
        createAllianceBtn.Draw();
        joinAllianceBtn.Draw();

        joinAllianceObj.Draw();


    }


    public override void OnPush (object param)
    {
        base.OnPush (param);

        // Position and width are set before SetLayout, because SetLayout reads rect.width to size
        // every child.
        joinAllianceObj.rect.x = 0;
        joinAllianceObj.rect.y = 0;

        joinAllianceObj.rect.width = rect.width;


        joinAllianceObj.SetLayout("PopMenu");

        
    }

    public override void OnPopOver ()
    {
        // Removes the generated tip items; the next OnPush builds them again through SetLayout.
        joinAllianceObj.Clear();
    }
    #endregion
}
