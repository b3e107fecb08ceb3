/*
 * Shows a number with one child sprite per digit and up to three comma children. Assigning a new
 * value redraws it, and the child lookups happen once, on the first redraw.
 */
using UnityEngine;

public class AtlasNumber : MonoBehaviour {
  public string spriteNamePrefix;
  public int maxDigit = 12;

  /// <summary>
  /// maxDigit must stay at or below 12, the length of this array.
  /// </summary>
  Transform[] numberRenderer= new Transform[12];
  Transform[] commaRenderer= new Transform[3];
  /// <summary>
  /// -1 means nothing has been drawn yet, so the first non-negative value always triggers a redraw.
  /// </summary>
  private long renderingNumber = -1;
  private bool initialized= false;

  public long number {
    get{
      return this.renderingNumber;
    }
    set{
      SetNumber(value);
    }
  }

  void Initialize() {
    if(initialized) {
      return;
    }
    for(int i= 0; i < maxDigit; ++i) {
      var name= string.Format("Digit{0}", i + 1);
      // Digit1 is the ones place, and each higher index is the next power of ten.
      numberRenderer[i]= transform.Find(name);
      
    }
    commaRenderer[0]= transform.Find("Comma1");
    commaRenderer[1]= transform.Find("Comma2");
    commaRenderer[2]= transform.Find("Comma3");
    initialized= true;
  }

  void SetNumber(long number_) {
    if(renderingNumber != number_) {
      this.renderingNumber = number_;
      UpdateNumberSprite();
    }
  }

  void UpdateNumberSprite() {
    Initialize();

    var num = number;
    var digit= 1;
    for(int i = 0; i < maxDigit; i++) {
      var num2= num / 10;
      var index= num % 10;
      numberRenderer[i].GetComponent<UISprite>().spriteName= string.Format("{0}{1}", spriteNamePrefix, index);
      // Leading zeros are hidden because a digit stays shown only while it or a higher part is
      // nonzero; for 4050, four digits show and digit ends at 4.
      numberRenderer[i].gameObject.SetActive( num2 > 0 || index > 0);
      if(num2 > 0) {
        ++digit;
      }
      num= num2;
    }

    // The ones digit is forced on so that zero displays as a single 0.
    numberRenderer[0].gameObject.SetActive(true);
    if(commaRenderer[0]) {
      // With 4 digits only Comma1 shows, and 7 digits add Comma2.
      commaRenderer[0].gameObject.SetActive(digit > 3);
    }
    if(commaRenderer[1]) {
      commaRenderer[1].gameObject.SetActive(digit > 6);
    }
    if(commaRenderer[2]) {
      commaRenderer[2].gameObject.SetActive(digit > 9);
    }
  }
}
