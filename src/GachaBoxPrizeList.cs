/*
 * Builds scrollable prize lists for box gachas, with one UIGrid per button type. Each grid is
 * filled from the "gacha_box_prize" master rows whose box_gacha_id matches the given GachaMaster.
 * Subclasses register their grids with SetInitializPrizeData and then call SetGrid whenever a
 * button is chosen. The first call for a type fills its grid, and later calls only switch which
 * grid is visible. SetGridList clears a grid and creates one listPrefab instance per row;
 * SetPrizeListIn, by default, hands the record to a GachaBoxPrizeListIn and draws it.
 */
using UnityEngine;
using System.Collections.Generic;


public abstract class GachaBoxPrizeList : GachaDataApply
{
	public GameObject listPrefab;
	protected UIScrollView uiScrollView;

	protected enum ButtonType
	{
		None = 0,
		Normal,
		Premium,
	};


	/// <summary>
	/// Records, per button type, whether its grid has already been filled; SetInitializPrizeData
	/// resets it to false so the next SetGrid rebuilds that grid.
	/// </summary>
	protected Dictionary<ButtonType, bool> dictPrizeInitialize = new Dictionary<ButtonType, bool>();
	protected Dictionary<ButtonType, UIGrid> dictPrizeGrid = new Dictionary<ButtonType, UIGrid>();
	protected ButtonType clickButtonType;

	
	public abstract void Draw();

	
	public override void Close(GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		
		base.Close(this.gameObject);
	}
	
	protected void SetInitializPrizeData(ButtonType buttonType, UIGrid uiGrid)
	{
		this.dictPrizeInitialize[ buttonType ] = false;
		this.dictPrizeGrid[ buttonType ] = uiGrid;
	}
	
	protected void SetGrid( ButtonType buttonType, GachaMaster gachaMaster )
	{
		if ( ! this.dictPrizeGrid.ContainsKey( buttonType ) )
			return;
		
		// Filling runs once per type: the lambda tests the stored flag for true, and the flag is
		// set right after the grid is built.
		if ( ! this.dictPrizeInitialize.IsMatch( buttonType, (v) => { return v == true; } ) )
		{
			this.SetGridList( this.dictPrizeGrid[ buttonType ], GetPrizeList( gachaMaster ) );
			
			this.dictPrizeInitialize[ buttonType ] = true;
		}
	
		// Every registered grid is hidden, then only the requested one is shown and asked to
		// reposition its children, and the scroll view is reset to its start position.
		foreach( KeyValuePair<ButtonType, UIGrid> pair in this.dictPrizeGrid )
		{
			pair.Value.gameObject.SetActive( false );
		}
		
		this.dictPrizeGrid[ buttonType ].gameObject.SetActive( true );
		this.dictPrizeGrid[ buttonType ].repositionNow = true;
		
		this.uiScrollView.ResetPosition();
	}
	
	protected List<Dictionary<string, string>> GetPrizeList( GachaMaster gachaMaster )
	{
		List<Dictionary<string, string>> masterBoxPrizeList = GameData.masterData.GetList("gacha_box_prize");
		
		// A null gachaMaster yields an empty list; ids are compared as strings.
		return masterBoxPrizeList.FindAll( (d) => { return gachaMaster != null && d[ "box_gacha_id" ] == gachaMaster.id.ToString(); } );
	}
	
	protected void SetGridList( UIGrid uiGrid, List<Dictionary<string,string>> listPrize )
	{
		Vector3 localPosition = new Vector3( 0f, 0f, 0f );
		Vector3 localScale = new Vector3( 1f, 1f, 1f );
		Quaternion localRotate = Quaternion.identity;
		int countIndex = 1;
		
		int childCount = uiGrid.transform.childCount;
		if ( childCount > 0 )
		{
			for( int i=0; i<childCount; i++ )
			{
				Destroy( uiGrid.transform.GetChild(i).gameObject );
			}
		}

		foreach( GachaBoxPrize record in listPrize )
		{
			GameObject listObject = Instantiate( listPrefab ) as GameObject;
			listObject.transform.parent = uiGrid.transform;
			listObject.transform.localPosition = localPosition;
			listObject.transform.localRotation = localRotate;
			listObject.transform.localScale = localScale;
			// Adding 10000 keeps names five digits long (ListNo10001, ListNo10002, ...) for up to
			// 89999 rows, so string order matches creation order.
			listObject.name = string.Format("ListNo{0}", 10000 + countIndex);
			
			this.SetPrizeListIn( listObject, record );
			
			countIndex++;
		}
	}

	protected virtual void SetPrizeListIn( GameObject viewList, GachaBoxPrize record )
	{
		GachaBoxPrizeListIn gachaBoxPrizeListIn = viewList.GetComponent<GachaBoxPrizeListIn>();
		gachaBoxPrizeListIn.gachaBoxPrize = record;
		gachaBoxPrizeListIn.Draw();
	}
	
}
