using UnityEngine;
using Xunit;

namespace KBN.Tests
{
	// The engine is static: tests that run frames share it and must not run in parallel.
	[Collection("Engine")]
	public class WidgetTests
	{
		public class SwitchScreen : MonoBehaviour
		{
			public SwitchButton button;
			public object lastParam;

			public void Awake()
			{
				button = new SwitchButton();
				button.rect = new Rect(100, 200, 120, 60);
				button.OnClick = new UIObject.OnClickHandle(delegate (object param) { lastParam = param; });
			}

			public void OnGUI()
			{
				button.Draw();
			}
		}

		[Fact]
		public void ClickOnSwitchButtonTogglesItAndReportsTheNewState()
		{
			EngineHost.Reset();
			SwitchScreen screen = EngineHost.CreateSceneObject("switch", typeof(SwitchScreen)).GetComponent<SwitchScreen>();
			EngineHost.Frame();

			EngineHost.Click(160, 230);
			EngineHost.Frames(2);
			Assert.True(screen.button.on);
			Assert.Equal(true, screen.lastParam);

			EngineHost.Click(10, 10);
			EngineHost.Frames(2);
			Assert.True(screen.button.on);

			EngineHost.Click(160, 230);
			EngineHost.Frames(2);
			Assert.False(screen.button.on);
			Assert.Equal(false, screen.lastParam);
		}
	}
}
