using UnityEngine;
using Xunit;

public class WidgetTests : GameTest
{
	// J46: a label too long for its line gets the ellipsis on its side and fits; a label that fits is left as it is.
	[Fact]
	public void TruncateLabelShortensTheTextToItsLineWithTheEllipsis()
	{
		UIFont font = new GameObject("Font").AddComponent<UIFont>();
		UILabel Label(string text, TruncateLabel.EllipsisSide side)
		{
			var go = new GameObject("Label");
			go.transform.localScale = new Vector3(20f, 20f, 1f);  // 10 pixels a character
			UILabel label = go.AddComponent<UILabel>();
			label.font = font;
			label.lineWidth = 100;
			label.text = text;
			go.AddComponent<TruncateLabel>().ellipsisSide = side;
			return label;
		}
		UILabel right = Label("ABCDEFGHIJKLMNOP", TruncateLabel.EllipsisSide.Right);
		UILabel left = Label("ABCDEFGHIJKLMNOP", TruncateLabel.EllipsisSide.Left);
		UILabel fits = Label("ABCDEFGHIJ", TruncateLabel.EllipsisSide.Left);
		SceneKit.Frames(1);

		Assert.Equal("ABCDEFG...", right.text);
		Assert.Equal("...JKLMNOP", left.text);
		Assert.Equal("ABCDEFGHIJ", fits.text);
	}
}
