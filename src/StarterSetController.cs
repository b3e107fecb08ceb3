/*
 * Keeps one hidden GameObject that tracks the current package deal offer. StarterSet is the lazily
 * created singleton component; it owns a StarterSetController holding the parsed deal and polls it
 * while a deal is active. When the deal's limit time has passed, or no deal is held, CheckStatus
 * resets the data and the isStarterSet flag in additionalStore and starts RequestStarterSet. That
 * coroutine calls the GetPackageDeal API and reinitialises the controller from the package_deal
 * entry. StarterSetController turns the deal's view type into sprite names for the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarterSet : MonoBehaviour
{
	private static GameObject self__;
	private static StarterSet starterset__ = null;
	private static string bindObjectName = "StarterSetController__";
	
	public GameObject parent;

	/// <summary>
	/// Creates the holder object on the first call only. The parent is stored then, and later calls
	/// ignore their argument; it serves as the error dialog parent for requests.
	/// </summary>
	public static StarterSet GetInstance(GameObject parent)
    {
		if(starterset__ == null)
        {
			self__ = new GameObject(bindObjectName);
			self__.AddComponent<StarterSet>();
			starterset__ = self__.GetComponent<StarterSet>();
			starterset__.parent = parent;
        }

		return starterset__;
	}

	/// <summary>
	/// Destroys the holder object if it still exists and clears both statics, so the next
	/// GetInstance builds a fresh one.
	/// </summary>
	private static void UnInitialize()
	{
		if(self__)
		{
			Destroy(self__);
		}
		self__ = null;
		starterset__ = null;
	}

	/// <summary>
	/// Clears the held deal and the isStarterSet flag, then checks at once, which starts a new
	/// request unless one is already pending. Does nothing when no instance exists.
	/// </summary>
	public static void RefreshStatus()
	{
		if(starterset__ == null) return;

		GameData.userData.additionalStore["isStarterSet"] = false;
		starterset__.starterSet.Initialize();
		starterset__.CheckStatus();
	}

	public static StarterSetController GetStarterSetController()
	{
		// Without an instance, callers get a new controller whose isActive is false.
		if(starterset__ == null) return new StarterSetController();

		return starterset__.starterSet;
	}

	public static void Destroy()
	{
		UnInitialize();
	}

    public StarterSetController starterSet { get; private set; }
    public bool isRequest { get; private set; }

	void Awake()
	{
        starterSet = new StarterSetController();
        starterSet.Initialize();
    }

	void Start()
    {
		// Awake leaves the controller inactive, so the component starts disabled and Update does
		// not run until a request returns an active deal. The first request has to be started by a
		// call to CheckStatus, for example through RefreshStatus.
		this.enabled = starterSet.isActive;
    }

	void Update()
    {
		if(starterSet.isActive)
        {
			CheckStatus();
		}
	}

    /// <summary>
    /// リクエストのチェック
    /// </summary>
	public void CheckStatus()
	{
		if(isRequest) return;

		// An active deal whose limitTime is below Util.CurrentTime is dropped, and the request
		// below then starts in the same call.
		if(starterSet.isActive && starterSet.limitTime < Util.CurrentTime())
        {
            starterSet.Initialize();
            GameData.userData.additionalStore["isStarterSet"] = false;
		}

		if(!starterSet.isActive)
        {
			StartCoroutine("RequestStarterSet");
		}
	}

    /// <summary>
    /// getPackageDealにリクエスト
    /// </summary>
    /// <returns>The starter set.</returns>
    private IEnumerator RequestStarterSet()
    {
        isRequest = true;
        // While the request is pending, isRequest blocks further checks and the component is
        // disabled. On a request error the UserRegist scene is loaded and the coroutine stops.
        this.enabled = false;

        yield return new WaitForSeconds(0.25f);

        var request = RequestController.Create(Api.RequestApi.GetPackageDeal);
        request.errorDialogParent = parent;
        request.openErrorDialogApi = false;

        yield return StartCoroutine(request.SendRequest());
		
		if(request.error)
        {
            SceneLoader.LoadLevel("UserRegist", false);
            yield break;
        }

		var apiResult = request.apiResult;
        // Without a package_deal entry, the held data and the flag are left as they were and the
        // component stays disabled.
        if(apiResult.ContainsKey("package_deal")) {
			starterSet.Initialize((Dictionary<string, object>)apiResult["package_deal"]);
			GameData.userData.additionalStore["isStarterSet"] = starterSet.isActive;
			this.enabled = starterSet.isActive;
        }

        isRequest = false;
    }
}

public class StarterSetController
{
    public enum PackageViewType
    {
        StarterSet = 1,
        OtokuSet = 2,
        FukubukuroSet = 3,
    }

    public StarterSetController()
    {
    }

    public bool      isActive         { get; private set; }
    public int       id               { get; private set; }
    public int       price            { get; private set; }
    public int       limitTime        { get; private set; }
    public Dictionary<string, object> cosplayIdList { get; private set; }
    public bool      forNewcomer      { get; private set; }
    public string    starterSetName   { get; private set; }
    public PackageViewType viewType   { get; private set; }

	// UIのスプライト

    public string buttonSpriteName
    {
        get{ return GetButtonSpriteName(); }
    }
    public string backgroundSpriteName
    {
        get{ return GetBackgroundSpriteName(); }
    }
    public string buyButtonSpriteName
    {
        get{ return GetBuyButtonSpriteName(); }
    }
    public List<string> buttonListSpriteName
    {
        get{ return GetListButtonSpriteName(); }
    }

    public void Initialize(){ Initialize(null); }
    /// <summary>
    /// A null response resets every field to an inactive default with the StarterSet view type. A
    /// non-null response must carry id, price, limit_time, for_newcomer, name and view_type. The
    /// check_cosplay_id_list entry is optional; when it is absent, cosplayIdList keeps its previous
    /// value.
    /// </summary>
    public void Initialize(Dictionary<string, object> response)
    {
        if(response == null)
        {
            isActive = false;
            id = 0;
            price = 0;
            limitTime = 0;
            cosplayIdList = null;
            forNewcomer = false;
			starterSetName = string.Empty;
            viewType = PackageViewType.StarterSet;
        }
        else
        {
            isActive = true;
            id = response["id"].ToInt();
            price = response["price"].ToInt();
            limitTime = response["limit_time"].ToInt();
            if(response.ContainsKey("check_cosplay_id_list")) cosplayIdList = response["check_cosplay_id_list"] as Dictionary<string, object>;
			// for_newcomer counts as true only when its value is exactly 1.
			forNewcomer = response["for_newcomer"].ToInt() == 1;
			starterSetName = response["name"].ToString();
			viewType = (PackageViewType)response["view_type"].ToInt();
        }
    }

    /// <summary>
    /// Maps the view type to the number used in sprite names: OtokuSet gives 3, FukubukuroSet gives
    /// 2, and StarterSet or any other value gives 1. For example, view_type 2 yields
    /// buttonSpriteName starter_set_3_l_jp and backgroundSpriteName set_3.
    /// </summary>
    private int GetSpriteViewId()
    {
        switch(viewType)
        {
        case PackageViewType.OtokuSet:
            return 3;
        case PackageViewType.FukubukuroSet:
			return 2;
		default:
            return 1;
        }
    }

    private string GetButtonSpriteName()
    {
        return string.Format("starter_set_{0}_l_jp", GetSpriteViewId());
    }

    private string GetBackgroundSpriteName()
    {
        return string.Format("set_{0}", GetSpriteViewId());
    }

    private string GetBuyButtonSpriteName()
    {
        return string.Format("starter_set_{0}_jp", GetSpriteViewId());
    }

    /// <summary>
    /// Returns a new list each time the property is read, holding the a and b variants of the large
    /// button sprite.
    /// </summary>
    private List<string> GetListButtonSpriteName()
    {
        return new List<string>{
            string.Format("starter_set_{0}_l_jp_a", GetSpriteViewId()),
            string.Format("starter_set_{0}_l_jp_b", GetSpriteViewId())
        };
    }
}
