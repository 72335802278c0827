/*
 * Controls a map march line's visibility and orientation each frame from a move state set by
 * outside callers. Update shows the renderer only while active in scene level 4 or 9. Otherwise it
 * hides the renderer and stops there. When the state is RETURNING, it turns the object 180 degrees
 * once.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class MapMoveLineAnim : MonoBehaviour
{


    public MapMoveAnim.MoveState m_State;

    private float time = 0f;
    private int delta = 1;
    private int curFrameIndex = 1;
    public int loopCnt = -1;
    public float frameRate;

    private bool isOver = false;
    private Vector2 toCoor;

    private bool ifShowDefendingIcon;

    private HashObject seed;

    public bool isEncamped = false; // 驻扎

    int MarchId = 0;

    private bool isAttack = false;
    public bool isactive;
    public bool isChangeVir;

    public virtual void Start()
    {
        m_State = MapMoveAnim.MoveState.MARCHING;
        toCoor = new Vector2(0f, 0f);

        frameRate = 12.0f;
        
        seed = GameMain.instance().getSeed();
        ifShowDefendingIcon = true;
		isactive=true;
        isChangeVir = false;
        isAttack = false;
    }

    public virtual void Update()
    {
        if (GameMain.instance() == null)
            return;
        
        
		// Hidden frames return before the state switch, so a RETURNING state applied now only
		// rotates once the line is shown again.
		if(isactive == false || (GameMain.instance().getScenceLevel()!=4 && GameMain.instance().getScenceLevel()!=9)){
			
            renderer.enabled = false;
			return;
		}else{
            renderer.enabled = true; 
		}
        
     
        isEncamped = false; // 驻扎
        switch (m_State)
        {
            case MapMoveAnim.MoveState.MARCHING:
                break;
                
            case MapMoveAnim.MoveState.RETURNING:
                // This flag limits the 180-degree turn to one; without it the line would flip
                // every frame. Only Start resets it, not setMoveState.
                if (!isChangeVir)
                {
                    isChangeVir = true;
                    transform.Rotate(0, 0, 180);
                }
                break;
            case MapMoveAnim.MoveState.FIGHTING:

                break;

            // Any other state overrides the enable above, keeping the line hidden while that state
            // holds.
            default:
                renderer.enabled = false;
                break;

        }
    }

    public virtual MapMoveAnim.MoveState getMoveState()
    {
        return m_State;
    }
    public virtual void setMoveState(MapMoveAnim.MoveState state)
    {
        m_State = state;
    }
    public virtual void setAttackFlag(bool state)
    {
        isAttack = state;
    }
    public virtual void setMarchid(int mid)
    {
        MarchId = mid;
    }
}
