using System;

namespace KBN
{
	// The delegate shapes that login and settings menus hand to buttons and to each other:
	// a call without arguments, and a click handler that takes the button's click parameter.
	public class Del
	{
		public delegate void DelVoidFunc();
		public delegate void DelObjectFunc(object param);
	}
}
