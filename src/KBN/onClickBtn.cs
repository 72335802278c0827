namespace KBN
{
	// A button's click handler without argument.
	public delegate void onClickBtn();
}
