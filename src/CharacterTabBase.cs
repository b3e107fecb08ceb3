/*
 * Base for one category tab in a row of up to seven. It places the tab header horizontally by
 * tabIndex and forwards tab clicks to onClickCategory, while subclasses do the drawing and the
 * on/off look.
 */
using UnityEngine;

public abstract class CharacterTabBase : MonoBehaviour
{
	public int tabIndex = 1;
	private int tabIndexMax = 7;
	public DelegateOnClickCategory onClickCategory;

	public abstract void Draw();

	//=========================================================
	//	位置調整
	//=========================================================
	protected void SetTabTransform(GameObject tabObj)
	{
		// Tabs 1 to 6 step 145 units from the left edge, and the last slot is fixed at 871. For
		// example, tabIndex 3 gives revPos 290 and x -145.5, and tabIndex 7 gives x 435.5.
		float revPos = (tabIndex == tabIndexMax) ? 871.0f : 145.0f*(tabIndex-1);
		tabObj.transform.localPosition = new Vector3(-435.5f + revPos, 189.0f, 0.0f);
		tabObj.SetActive(true);
	}

	//=========================================================
	//	タブの点灯制御
	//=========================================================
	public void IsTabActive(bool isActive)
	{
		SetClickTab( isActive );
	}

	protected abstract void SetClickTab( bool isActive );

	//=========================================================
	//	ビンゴタブクリック
	//=========================================================
	public virtual void OnClickBingoMount( int bingoIndex )
	{
	}

	//=========================================================
	//	カテゴリークリック
	//=========================================================
	public virtual void OnClickCategory(GameObject go)
	{
		onClickCategory(tabIndex, false);
	}
}
