/*
 * Builds a user panel from the Prefabs/UserPanel resource and shows one peer's nickname and
 * costume icon. createPanel instantiates the prefab, copies the parent's world position and
 * rotation, attaches it, and applies scale and the given local position and rotation. It then
 * stores name, costume ID and peer ID, and only after that calls Init, which reads them into the
 * "name" and "icon" children. A button press hands the panel's peer ID to onButtonPress.
 */
using System;
using UnityEngine;

public class UserPanel : MonoBehaviour {

    public string peerID { get; private set; }
    string nickName = string.Empty;
    int cosplayID;

    UILabel nameLabel;
    UISprite icon;

    /// <summary>
    /// Starts as an empty lambda, so OnButton works before any handler is assigned.
    /// </summary>
    public Action<string> onButtonPress = (string peer_id) => { };

	void Init () {
        nameLabel = transform.Find("name").GetComponent<UILabel>();
        icon = transform.Find("icon").GetComponent<UISprite>();

        nameLabel.text = nickName;

        AtlasChangeCosplay.DrawCosplayId(icon.gameObject, cosplayID, AtlasChangeCosplay.TYPE.Icon);

        //コスプレIDがなかった場合は画像を非表示にする
        if (cosplayID < 1000) {
            icon.spriteName = string.Empty;
        }
	}

    public static GameObject createPanel(string name, int cosplayID, string peerID, GameObject parent) {
        // This overload places the panel at the parent's local origin with no local rotation.
        return createPanel(name, cosplayID, peerID, Vector3.zero, Quaternion.identity, parent);
    }

	public static GameObject createPanel(string name, int cosplayID, string peerID, Vector3 position,Quaternion rotation, GameObject parent) {
        GameObject instance = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UserPanel")) as GameObject;

        instance.transform.position = parent.transform.position;
        instance.transform.rotation = parent.transform.rotation;

        if (parent) instance.transform.parent = parent.transform;
        // The z scale is 0, which flattens the panel along z.
        instance.transform.localScale = new Vector3(3f,3f,0f);
        instance.transform.localPosition = position;
        instance.transform.localRotation = rotation;

        var script = instance.GetComponent<UserPanel>();
        script.setName(name);
        script.setCosplayId(cosplayID);
        script.setPeerId(peerID);
        // Init must come after the setters, because it reads nickName and cosplayID.
        script.Init();

        return instance;
	}

    void setName(string _name) {
        nickName = _name;
    }

    void setPeerId(string _id) {
        peerID = _id;
    }

    void setCosplayId(int _id) {
        cosplayID = _id;
    }

    public void OnButton() {
        onButtonPress(peerID);
    }

}
