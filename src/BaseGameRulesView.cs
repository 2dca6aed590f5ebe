/*
 * Places inline images in a scrolling rules text at the spots where "{name}" markers appear in
 * that text. Enabling always resets the scroll to the top. Unless positioning has already
 * finished, it also starts a coroutine that waits a frame before reading character positions from
 * the laid-out text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BaseGameRulesView : MonoBehaviour
{
	public MainFlow MainFlowRef;
	public ScrollRect ScrollRectRef;
	public Canvas ParentCanvas;
	public Image[] Images;
	public Text GameRulesText;
	public Button LTRTopButton;

	/// <summary>
	/// Set once every image has been placed, and cleared by LanguageChanged so that the next enable
	/// repositions the images.
	/// </summary>
	protected bool _finishedPositioning;

	private void OnEnable()
	{
		ScrollRectRef.verticalNormalizedPosition = 1;
		if (_finishedPositioning)
		{
			return;
		}
		StartCoroutine(PositionElements());
	}

	private void LanguageChanged()
	{
		_finishedPositioning = false;
	}

	protected virtual IEnumerator PositionElements()
	{
		// Waiting one frame lets the text generator lay out the current text, so that character
		// cursor positions can be read.
		yield return null;
		for (int i = 0; i < Images.Length; i++)
		{
			SetImagePosition(Images[i]);
        }
        ScrollRectRef.verticalNormalizedPosition = 1;
        _finishedPositioning = true;
	}

    protected void SetImagePosition(Image image)
    {

        // Images whose "{name}" marker does not appear in the rules text are hidden, so each image
        // is placed only where its marker exists.
        if (!GameRulesText.text.Contains("{" + image.name + "}"))
        {
            image.gameObject.SetActive(false);
            return;
        }

        image.gameObject.SetActive(true);

        int buttonTextIndex = GameRulesText.text.IndexOf("{" + image.name + "}");
        // Takes the cursor position of the marker's first character and divides it by the canvas
        // scale factor. For example, cursorPos (120, -480) at scale 2 gives (60, -240), and
        // zeroing x then gives (0, -240).
        Vector2 finalLocalPosition = (GameRulesText.cachedTextGenerator.characters[buttonTextIndex].cursorPos) / ParentCanvas.scaleFactor;
        finalLocalPosition.x = 0;

        // With anchors and pivot all at the top-left, the anchored position becomes an offset from
        // the parent's top-left corner.
        Vector2 newPivot = new Vector2(0, 1);
        image.rectTransform.anchorMin = newPivot;
        image.rectTransform.anchorMax = newPivot;
        image.rectTransform.pivot = newPivot;
        image.rectTransform.anchoredPosition = finalLocalPosition;
    }

	public void BackButton()
	{
        MainFlowRef.GoToMainMenu();
	}

	public void TopButton()
	{
        ScrollRectRef.verticalNormalizedPosition = 1;
	}
}
