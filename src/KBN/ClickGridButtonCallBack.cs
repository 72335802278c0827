namespace KBN
{
	// The click handler of a grid's button: gets the button's click parameter.
	public delegate void ClickGridButtonCallBack(object param);
}
