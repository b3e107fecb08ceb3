/*
 * Fills one row of a user list with a cosplay icon, name and level, and remembers the peer and
 * user IDs so the row's select button can pass the peer ID to the SessionSceneController found by
 * object name.
 */
using UnityEngine;

public class RunnerUserList : MonoBehaviour 
{
	public UISprite cosplayIcon;
	public UILabel userName;
	public AtlasNumber level;

	public string peerID
	{
		get ; private set;
	}
	public string userID
	{
		get ; private set;
	}

	public void SetData( string userID, string peerID, int cosplayID, int level, string name )
	{
		this.userID = userID;
		this.peerID = peerID;
		AtlasChangeCosplay.DrawCosplayId ( cosplayIcon.gameObject , cosplayID , AtlasChangeCosplay.TYPE.Icon ) ;
		userName.text = name;
		this.level.number = level;

		// Shifts the level number left by 30 for one digit and by 15 for two, relative to its
		// current position; 100 and above stay put.
		if ( level < 10 )
		{
			var pos = this.level.gameObject.transform.localPosition;
			pos.x -= 30.0f;
			this.level.gameObject.transform.localPosition = pos;
		}
		else if ( 100 > level )
		{
			var pos = this.level.gameObject.transform.localPosition;
			pos.x -= 15.0f;
			this.level.gameObject.transform.localPosition = pos;
		}
	}

	public void ChangePeerID( string peerID )
	{
		this.peerID = peerID;
	}

	public void pushSelectBtn()
	{
        AudioPlayer.PlaySingleSE( "Select" );

		var SessionCtrl = GameObject.Find( "SessionSceneController" ).GetComponent<SessionSceneController>();
		SessionCtrl.OnHostButtonPress( peerID );
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
