/*
 * Cycles through groups of GameObjects, showing one group at a time and switching every
 * changeSecond seconds. AddReplaceList registers groups under consecutive keys. BeginDraw starts
 * the cycle and enables the component only when groups exist. Refresh hides every group and
 * empties the list so a new set can be added.
 */
using UnityEngine;
using System.Collections.Generic;

public class ViewReplaceList : MonoBehaviour
{
    Dictionary<int, List<GameObject>> replaceList = new Dictionary<int, List<GameObject>>();

    int enableIndex;
    float changeSecond = 2;
    int firstIndex = 0;
    float elpsedTime;
    bool isDraw;

    void Awake()
    {
        enableIndex = firstIndex;
    }

    public void AddReplaceList(List<GameObject> addList)
    {
        // Keys run firstIndex, firstIndex+1 and so on in insertion order, which Update relies on
        // when it steps enableIndex.
        int index = firstIndex + replaceList.Count;
        replaceList[index] = addList;
    }

    public void Refresh()
    {
        isDraw = false;
        foreach (KeyValuePair<int, List<GameObject>> item in replaceList)
        {
            ObjectAvtiveStatus(item.Value);
        }

        elpsedTime = 0;

        enableIndex = firstIndex;
        replaceList = new Dictionary<int, List<GameObject>>();
    }

    public void BeginDraw()
    {
        isDraw = true;
        this.enabled = CheckReplaceList();
    }

    bool CheckReplaceList()
    {
        if (this.replaceList.Count > 0)
        {
            return true;
        }
        return false;
    }

    void Update()
    {
        if (!isDraw)
        {
            return;
        }

        elpsedTime += Time.deltaTime;

        // The swap happens only once the elapsed time is strictly greater than changeSecond, e.g.
        // on the first frame past 2 seconds.
        if (changeSecond >= elpsedTime)
        {
            return;
        }

        // Hides the group that is currently shown before moving on to the next one.
        foreach (KeyValuePair<int, List<GameObject>> item in replaceList)
        {
            if (item.Key != enableIndex)
            {
                continue;
            }
            ObjectAvtiveStatus(item.Value);
        }

        // With firstIndex 0 and three groups, the index runs 0, 1, 2, 0.
        enableIndex++;
        if (enableIndex >= replaceList.Count)
        {
            enableIndex = firstIndex;
        }

        if (!CheckReplaceList())
        {
            this.enabled = false;
            return;
        }
        ObjectAvtiveStatus(replaceList[enableIndex], true);
        elpsedTime = 0;
    }

    /// <summary>
    /// Every object in the group is hidden unless isActive is passed as true.
    /// </summary>
    void ObjectAvtiveStatus(List<GameObject> listGameObject, bool isActive = false)
    {
        foreach (GameObject gameObject in listGameObject)
        {
            gameObject.SetActive(isActive);
        }
    }
}
