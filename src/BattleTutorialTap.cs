/*
 * Steps through the tutorial panels one page per click or tap, from page 1 up to page 5, and
 * exposes the current page through getTutorialNo.
 */
using System;
using UnityEngine;

public class BattleTutorialTap : MonoBehaviour
{
    public GameObject[] TutorialPanels;
    private int tutorialNo = 1;

    // Use this for initialization
    private void Start()
    {
        tutorialNo = 1;
        changePanel(tutorialNo);
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && tutorialNo < 5) {
            tutorialNo++;
            changePanel(tutorialNo);
        }
    }

    public int getTutorialNo(){
        return tutorialNo;
    }

    //チュートリアルパネルの切り替え
    private void changePanel(int num){
        AudioPlayer.PlaySingleSE("Select");
        string changePanelName = "Tutorial" + num;
        // Activates the panel named Tutorial plus the page number and hides every other one, so a
        // page with no matching panel hides them all.
        foreach (var panel in TutorialPanels){
            if(changePanelName.Equals(panel.name)){
                panel.SetActive(true);
            }else{
                panel.SetActive(false);
            }
        }
    }
}
