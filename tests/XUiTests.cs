using UnityEngine;
using Xunit;

/// <summary>The XUi windows, read from Data/Config/XUi and driven through the host's commands.</summary>
public class XUiTests : EngineTest
{
	public XUiTests()
	{
		Scene.Build();
		EngineLoop.Frame();
	}

	private static void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Program.Run(line);
		}
	}

	private static T Get<T>(string path)
	{
		return Scene.Find("XUi/" + path).GetComponent<T>();
	}

	[Fact]
	public void WindowFadesInAfterTheShowDelayAndIsGoneAtOnceOnClose()
	{
		Run("open backpack", "frames 5");
		Assert.Equal(0f, Get<UIPanel>("StackPanels/Left/backpack").alpha);
		Run("frames 2");
		Assert.InRange(Get<UIPanel>("StackPanels/Left/backpack").alpha, 0.1f, 0.9f);
		Run("frames 3");
		Assert.Equal(1f, Get<UIPanel>("StackPanels/Left/backpack").alpha);
		Run("close backpack");
		Assert.Equal((0f, false), (Get<UIPanel>("StackPanels/Left/backpack").alpha, Scene.Find("XUi/StackPanels/Left/backpack").activeSelf));
	}
}
