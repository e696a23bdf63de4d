/*
 * Shortens a label's text once, at Start, so it fits the label's line width, adding an ellipsis on
 * the right or the left.
 */
using UnityEngine;


[RequireComponent(typeof(UILabel))]
[AddComponentMenu("NGUI/Examples/Truncate Label")]
public class TruncateLabel : MonoBehaviour
{

	private UILabel mLabel;
	private string mText;
	private Vector2 mTextSize;

	public string ellipsis = "...";
	public EllipsisSide ellipsisSide = EllipsisSide.Right;

	void Start()
	{
		Truncate();
	}

	private void Truncate()
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
			// Printed size is in font units; multiplying by the x scale converts it to the units
			// lineWidth uses.
			mTextSize = mLabel.font.CalculatePrintedSize(mLabel.text, mLabel.supportEncoding, mLabel.symbolStyle);
			mTextSize.x *= transform.localScale.x;
		}

		if (mTextSize.x > mLabel.lineWidth)
		{
			mText = mLabel.text;			
			Vector2 ellipsisSize = mLabel.font.CalculatePrintedSize(ellipsis, mLabel.supportEncoding, mLabel.symbolStyle);
			ellipsisSize.x *= transform.localScale.x;

			// The kept text must leave room for the ellipsis.
			float tmpWidth = mLabel.lineWidth - ellipsisSize.x;
			int i = 0;

			switch (ellipsisSide)
			{
				case EllipsisSide.Right:
				Vector2 size;
				string txt;
				
				// Each pass drops one more trailing character and remeasures, until the text fits
				// the remaining width or nothing is left of it.
				do
				{
					i++;
					txt = mText.Substring(0, mText.Length - i);
					size = mLabel.font.CalculatePrintedSize(txt, mLabel.supportEncoding, mLabel.symbolStyle);
					size.x *= transform.localScale.x;
				}				
				while (size.x > tmpWidth && txt.Length > 0) ;
				
				mLabel.text = txt + ellipsis;
				break;
				
				case EllipsisSide.Left:
				// Each pass starts the kept text one character later, so the ellipsis takes the
				// place of the beginning.
				do
				{
					i++;
					txt = mText.Substring(i, mText.Length - i);
					size = mLabel.font.CalculatePrintedSize(txt, mLabel.supportEncoding, mLabel.symbolStyle);
					size.x *= transform.localScale.x;
				}				
				while (size.x > tmpWidth && txt.Length > 0) ;
				
				mLabel.text = ellipsis + txt;
				break;

				default:
				break;
			}
		}
	}

	public enum EllipsisSide
	{
		Left,
		Center,
		Right
	}
}
