/*
 * Runs a scroll view for a mail list that plays a three-stage animation when mails are deleted.
 * deleteItemWithAnimation stores the deleted indices and the replacement items, then switches
 * m_state so that Update routes each frame to UpdateDeleteAnimation. First the deleted rows fade
 * out. Then the rows below them slide up while the scroll offset and any trailing button ease to
 * their targets. Finally newComponent is rebuilt without the deleted rows, the replacement mails
 * are appended and fade in one after another before the view returns to IDLE.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using KBN;
using System;

[System.Serializable]
public class ScrollViewForMail : ScrollView
{
	/// <summary>
	/// Each stage value matches the integer kept in deleteItemState (0, 1, 2), which the code
	/// compares as plain literals.
	/// </summary>
	[System.Serializable]
	public enum DeleteItemState
	{
		DELETE_ITEM_FADE_OUT = 0,
		RESET_ITEM_POSITION = 1,
		NEW_ITEM_FADE_IN = 2,
	}

	private UnityScript.Lang.Array deleteItemIndexArr;
	private UnityScript.Lang.Array itemsArr;
	private float timeGap;
	/// <summary>
	/// Alpha a replacement mail must reach before the next one starts fading in, so new rows appear
	/// staggered rather than all at once.
	/// </summary>
	private float startAlphaForFadein=0.3f;
	/// <summary>
	/// alphaSpeed and moveSpeed are per-second rates, multiplied by Time.deltaTime each frame. With
	/// alphaSpeed 1 a full fade takes about one second.
	/// </summary>
	private int alphaSpeed=1;
	private int moveSpeed=100;
	private float fadeoutAlpha;
	private float fadeinAlpha;
	private int maxMailNum=10;
	private int totalPage;
	private int curPage;
	private float btnDesPos;
	private int heightOfItem;
	/// <summary>
	/// Scroll offset that stage 1 eases m_nOffSet toward, chosen when the fade-out ends.
	/// </summary>
	private float postM_nOffset;
	private int deleteItemState;

	/// <summary>
	/// A null index array leaves the view untouched. The indices are used as positions in
	/// newComponent, and both the slide and the rebuild walk them in order, so they are expected in
	/// ascending order.
	/// </summary>
	public override void deleteItemWithAnimation(UnityScript.Lang.Array _indexArr, UnityScript.Lang.Array _itemsArr, int _curPage, int _totalPage)
	{
		if (_indexArr != null) {
			m_state = ScrollView.Panel_State.DELETE_ITEM_ANIMATION;
			deleteItemState = 0;
			deleteItemIndexArr = _indexArr;
			itemsArr = new UnityScript.Lang.Array ();
			totalPage = _totalPage;
			curPage = _curPage;
			fadeoutAlpha = 1.0f;
			if (_itemsArr != null && _itemsArr.length > 0) {
				itemsArr = _itemsArr;
				EmailItem tmpMail = null;
				for (int i=0; i<itemsArr.length; i++) {
					tmpMail = itemsArr [i] as EmailItem;
					// New mails start invisible and only become visible in the fade-in stage.
					tmpMail.alpha = 0;
				}

			}
		}
	}

	private void UpdateDeleteAnimation()
	{
		timeGap = UnityEngine.Time.deltaTime;
		int i;
		EmailItem tmpMail = null;
		int dif = 0;
	
		if (deleteItemState == 0) { //first stage: delete item fade out animation
			// The fade-out clamps alpha to exactly 0 below, which is what makes this equality test
			// reachable.
			if (fadeoutAlpha == 0) { //begin second stage
				deleteItemState = 1;

				if (totalPage > 1) {
					if (deleteItemIndexArr.length == itemsArr.length) {
						postM_nOffset = m_nOffSet;
						btnDesPos = (newComponent [newComponent.Count - 1] as UIObject).rect.y;
					} else if (deleteItemIndexArr.length > itemsArr.length) {
						dif = deleteItemIndexArr.length - itemsArr.length;
						if (m_nMaxOffset > 0 && m_nMaxOffset < dif * heightOfItem){
							postM_nOffset = 0;
						} else {
							if (m_nMaxOffset >= dif * heightOfItem){
								if (m_nOffSet - dif * heightOfItem >= -m_nMaxOffset){
									postM_nOffset = m_nOffSet;
								} else {
									postM_nOffset = dif * heightOfItem - m_nMaxOffset;
								}
							}
						}

						btnDesPos = (newComponent [newComponent.Count - 1] as UIObject).rect.y - dif * heightOfItem;
					} else if (deleteItemIndexArr.length < itemsArr.length) {
						postM_nOffset = m_nOffSet;
						btnDesPos = (newComponent [newComponent.Count - 1] as UIObject).rect.y + dif * heightOfItem;
					}
				} else {
					//last page，delete button
					if (!((newComponent[newComponent.Count - 1] as UIObject) is EmailItem)){
						// On a single page a trailing non-mail component is removed, so the later
						// stages see only mail rows.
						newComponent.RemoveAt(newComponent.Count - 1);
					}
				}
			} else {
				fadeoutAlpha -= timeGap * alphaSpeed;
				fadeoutAlpha = fadeoutAlpha <= 0 ? 0 : fadeoutAlpha;
			
				for (i=0; i<deleteItemIndexArr.length; i++){
					// Indices past the end of the list or pointing at a non-mail component are
					// skipped.
					if (_Global.INT32(deleteItemIndexArr [i]) < newComponent.Count && (newComponent [_Global.INT32(deleteItemIndexArr [i])] as UIObject) is EmailItem) {
						tmpMail = newComponent [_Global.INT32(deleteItemIndexArr [i])] as EmailItem;
						tmpMail.alpha = fadeoutAlpha;
					}
				}
			}
		} else if (deleteItemState == 1) { //second begin: reset item position
			int startIndex = 0;
			float _moveSpeed = timeGap * moveSpeed;
			float desPosY;
			bool isOver = true;

			if (newComponent != null && newComponent.Count > 1){
				// Each run of consecutive deleted indices is closed by the first row after it,
				// which slides up to the y of the row i+1 slots above it. For deleted [2,3,6], row
				// 4 moves to row 2's old y, and row 5 follows by the same step.
				for (i=0; i<deleteItemIndexArr.length; i++){
					if (i != deleteItemIndexArr.length - 1){
						if (_Global.INT32(deleteItemIndexArr[i]) + 1 == _Global.INT32(deleteItemIndexArr[i+1])){
							continue;
						} else {
							startIndex = _Global.INT32(deleteItemIndexArr[i]) + 1;
							tmpMail = newComponent[startIndex] as EmailItem;
							desPosY = (newComponent[startIndex - (i + 1)] as EmailItem).rect.y;

							if (tmpMail.rect.y == desPosY){
								continue;
							} else {
								isOver = false;
							}
							if (tmpMail.rect.y - _moveSpeed >= desPosY){
								tmpMail.rect.y -= _moveSpeed;
							} else {
								// The final step is clamped to the distance left, and the reduced
								// _moveSpeed is also used for the rows, offset and button moved
								// after it this frame.
								_moveSpeed = tmpMail.rect.y - desPosY;
								tmpMail.rect.y = desPosY;
							}

							startIndex++;
							// Rows between this run and the next deleted index shift by the same
							// amount as the lead row.
							for (; startIndex<_Global.INT32(deleteItemIndexArr[i+1]); startIndex+=1){
								(newComponent[startIndex] as EmailItem).rect.y -= _moveSpeed;
							}
						}
					} else {
						// After the last deleted index, the next row leads and every mail row
						// after it follows.
						startIndex = _Global.INT32(deleteItemIndexArr[i]);
						if (startIndex < newComponent.Count - 1){
							startIndex++;
							if (newComponent[startIndex] is EmailItem){
								tmpMail = newComponent[startIndex] as EmailItem;
								desPosY = (newComponent[startIndex - (i + 1)] as EmailItem).rect.y;
								
								if (tmpMail.rect.y == desPosY){
									continue;
								} else {
									isOver = false;
								}
								if (tmpMail.rect.y - _moveSpeed >= desPosY){
									tmpMail.rect.y -= _moveSpeed;
								} else {
									_moveSpeed = tmpMail.rect.y - desPosY;
									tmpMail.rect.y = desPosY;
								}

								startIndex++;
								for (; startIndex<newComponent.Count; startIndex+=1){
									if (newComponent[startIndex] is EmailItem)
										(newComponent[startIndex] as EmailItem).rect.y -= _moveSpeed;
								}
							}
						}
					}
				}
			}

			//scroll offset
			if (m_nOffSet != postM_nOffset){
				isOver = false;
				// m_nOffSet moves toward postM_nOffset by at most one step per frame from either
				// direction and snaps onto it without overshooting.
				if (m_nOffSet < postM_nOffset) {
					if (m_nOffSet + _moveSpeed <= postM_nOffset) {
						this.m_nOffSet += _moveSpeed;
					} else {

						this.m_nOffSet = postM_nOffset;
					}
				} else {
					if (m_nOffSet - _moveSpeed >= postM_nOffset) {
						this.m_nOffSet -= _moveSpeed;
					} else {
						this.m_nOffSet = postM_nOffset;
					}
				}
			}

			//delete button moving
			if (totalPage > 1){
				// The last component is treated as the button that moves with the list when there
				// are several pages.
				UIObject deleteBtnObj = newComponent[newComponent.Count - 1] as UIObject;
				if (btnDesPos != deleteBtnObj.rect.y){
					isOver = false;
					if (deleteBtnObj.rect.y > btnDesPos) {
						if (deleteBtnObj.rect.y - _moveSpeed >= btnDesPos) {
							deleteBtnObj.rect.y -= _moveSpeed;
						} else {
							deleteBtnObj.rect.y = btnDesPos;
						}
					} else {
						if (deleteBtnObj.rect.y + _moveSpeed <= btnDesPos) {
							deleteBtnObj.rect.y += _moveSpeed;
						} else {
							deleteBtnObj.rect.y = btnDesPos;
						}
					}
				}
			}

			// The stage ends only in a frame where no row, offset or button still had to move.
			if (isOver){
				deleteItemState = 2;
				//rebuild list
				dif = 0;
				UnityScript.Lang.Array tempArr = new UnityScript.Lang.Array();
				for (i=0; i<newComponent.Count; i++){
					// dif walks deleteItemIndexArr in step with i, so this filter relies on the
					// indices being ascending.
					if (dif >= deleteItemIndexArr.length || i != _Global.INT32(deleteItemIndexArr[dif])){
						tempArr.Push(newComponent[i]);
					} else {
						dif++;
					}
				}
				newComponent.Clear();
				for (i=0; i<tempArr.length; i++){
					newComponent.Add((UIObject)tempArr[i]);
				}
				if (newComponent[newComponent.Count - 1] as EmailItem is EmailItem){
					// Each new mail is placed directly below the current last row, which it then
					// becomes, so the new mails stack one after another.
					for (i=0; i<itemsArr.length; i++){
						(itemsArr[i] as EmailItem).rect.y = (newComponent[newComponent.Count - 1] as EmailItem).rect.y + (newComponent[newComponent.Count - 1] as EmailItem).rect.height;
						newComponent.Add((UIObject)itemsArr[i]);
					}

				} else {
					// The trailing button is taken off, the new mails go in after the last mail,
					// or at the button's y when no mail is left, and the button is added back at
					// the end.
					UIObject tempBtn = newComponent[newComponent.Count - 1];
					newComponent.RemoveAt(newComponent.Count - 1);
					for (i=0; i<itemsArr.length; i++){
						(itemsArr[i] as EmailItem).rect.y = newComponent.Count > 0 ? (newComponent[newComponent.Count - 1] as EmailItem).rect.y + (newComponent[newComponent.Count - 1] as EmailItem).rect.height : tempBtn.rect.y;
						newComponent.Add((UIObject)itemsArr[i]);
					}
					newComponent.Add(tempBtn);
				}
			}
		} else if (deleteItemState == 2) { //third：fade in
			bool isOver = true;
			// The same per-frame increment is applied to each new mail that is not yet fully
			// opaque.
			fadeinAlpha = alphaSpeed * timeGap;
			for (i=0; i<itemsArr.length; i++){
				tmpMail = itemsArr[i] as EmailItem;
				if (tmpMail.alpha == 1){
					continue;
				} else {
					isOver = false;
				}
				if (tmpMail.alpha + fadeinAlpha <= 1){
					tmpMail.alpha += fadeinAlpha;
				} else {
					tmpMail.alpha = 1;
				}
				// Stopping here keeps later mails waiting until this one passes
				// startAlphaForFadein.
				if (tmpMail.alpha < startAlphaForFadein){
					break;
				}
			}
			if (isOver){
				m_state = ScrollView.Panel_State.IDLE;
				// Once every new mail is opaque, the view goes back to idle and AutoLayout is
				// called.
				AutoLayout();
			}
		}
	}

	public override void Update ()
	{
		if (scrollAble == false)
			return;
		
		// On mobile only a single touch inside actRect, or any single touch when HoleScreenAct is
		// set, changes touch state. A move clears touchEnable, and an end or cancel restores it.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (Input.touchCount == 1 && (HoleScreenAct || actRect.Contains (GetTouchPos ()))) {
				Touch touch = Input.touches [0];

				if (touch.phase == TouchPhase.Began)
				{
					m_bTouch = true;
				}
				else if (touch.phase == TouchPhase.Canceled)
				{
					touchEnable = true;
					m_bTouch = false;
				}
				else if (touch.phase == TouchPhase.Moved)
				{
					touchEnable = false;
					m_bTouch = true;
				}
				else if (touch.phase == TouchPhase.Ended)
				{
					m_bTouch = false;
					touchEnable = true;
				}
			}
			else {
				m_bTouch = false;
			}
		}
		else {
			if (Input.GetMouseButtonDown (0) && (HoleScreenAct || actRect.Contains (GetTouchPos ()))) {
				m_bTouch = true;
			}
			else if (Input.GetMouseButtonUp (0) || (!HoleScreenAct && !actRect.Contains (GetTouchPos ()))) {
				m_bTouch = false;
			}
		}
		// The state is read once, so only one handler runs per frame even if that handler changes
		// m_state.
		var tmpState = m_state;

		if (tmpState == ScrollView.Panel_State.IDLE)
		{
			UpdateIdl();
		}
		else if (tmpState == ScrollView.Panel_State.DRAG)
		{
			UpdateDrag();
		}
		else if (tmpState == ScrollView.Panel_State.SLIDE)
		{
			UpdateSlide();
		}
		else if (tmpState == ScrollView.Panel_State.MOVE)
		{
			UpdateMove();
		}
		else if (tmpState == ScrollView.Panel_State.DELETE_ITEM_ANIMATION)
		{
			this.UpdateDeleteAnimation();
		}
		//scroll bar width and size dynamic calc
		int barLength;
		// The bar starts at visible height squared over content height and shrinks during
		// overscroll. With rect 400, window 800 and an offset of 50 past the top, it goes from 200
		// to 200*(400-100)/400 = 150, and never below 4.
		if (m_nOffSet > 0) {		//top edge
			barLength = (int)(rect.height * rect.height / windowRect.height);
			barLength = (int)Mathf.Max(4, barLength * (rect.height - 2 * m_nOffSet)/ rect.height);
			scrollBar.SetLength(barLength);
			scrollBar.MoveTo(rect.width - scrollBar.width, 0);
		} else if (m_nOffSet < - m_nMaxOffset){ //bottom edge
			barLength = (int)(rect.height * rect.height / windowRect.height);
			barLength = (int)Mathf.Max(4, barLength * (rect.height + (m_nOffSet + m_nMaxOffset) * 2) / rect.height);
			scrollBar.SetLength(barLength);
			scrollBar.MoveTo(rect.width - scrollBar.width, rect.height - scrollBar.GetLength());
		} else {						//middle
			scrollBar.SetLength((float)rect.height * rect.height / windowRect.height);
			// Raising a zero or negative max offset to 1 avoids dividing by zero when the content
			// fits without scrolling.
			m_nMaxOffset = m_nMaxOffset <= 0 ? 1 : m_nMaxOffset;
			scrollBar.MoveTo(rect.width - scrollBar.width, (rect.height - scrollBar.GetLength()) * -m_nOffSet / m_nMaxOffset);
		}

		// Children are updated after the state handler, so they see positions moved in this frame.
		for (int i=0; i<newComponent.Count; i++){
			(newComponent[i] as UIObject).Update();
		}
		scrollBar.UpdateData();
	}
}
