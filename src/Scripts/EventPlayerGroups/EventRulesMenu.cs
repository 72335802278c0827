/*
 * A popup that shows event rules text inside a scroll view. OnPush clones the rulesContent label
 * as a template, sets the given string as its text, sizes the clone to the wrapped text's height
 * and adds it to the scroll view, scrolled to the top. The scroll view is cleared when the menu is
 * popped.
 */
using UnityEngine;

[System.Serializable]
public class EventRulesMenu : PopMenu
{
  [SerializeField] private ScrollView scrollView;
  [SerializeField] private Label rulesContent;
  [SerializeField] private Label bgLine;

  public override void Init()
  {
    base.Init();
    rulesContent.Init();
    title.txt = KBN.Datas.getArString("EventCenter.Rules");
    scrollView.Init();
  }

  public override void OnPush(object param)
  {
    SetRuleContent(param as string);
  }

  private void SetRuleContent(string txt)
  {
    var newLabel = Instantiate(rulesContent) as Label;
    newLabel.txt = txt;
    // The width must be set before the height is measured, because CalcHeight wraps the text to
    // that width; the resulting height lets the scroll view cover the whole text.
    newLabel.rect.width = scrollView.rect.width;

    // Set height
    var newLabelHeight = newLabel.mystyle.CalcHeight(new GUIContent(txt), newLabel.rect.width);
    newLabel.rect.height = newLabelHeight;

    // Update content
    scrollView.addUIObject(newLabel);
    scrollView.AutoLayout();
    scrollView.MoveToTop();
  }

  public override void DrawItem()
  {
    scrollView.Draw();
    bgLine.Draw();
  }

  public override void Update()
  {
    scrollView.Update();
  }

  /// <summary>
  /// Removes the added label so that the next push starts with an empty scroll view.
  /// </summary>
  public override void OnPopOver()
  {
    Clear();
  }

  private void Clear()
  {
    scrollView.clearUIObject();
  }
}
