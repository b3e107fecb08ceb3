/*
 * Shows the garapon prize results one after another. makePrefab creates and counts one named child
 * per prize. initWithPosition then finds those children by name and lays them out in one or two
 * rows. startPlay shows the balls, plays a voice for a top-ranked item prize and sets Update
 * running. Update plays each result only after the previous one finishes, then shows the OK button
 * and sets the controller's garaponResult flag.
 */
using UnityEngine;

public class GaraponResultScript : MonoBehaviour {
    public GameObject resultPrefab;
    //サーバーから結果が何個来てるか
    private int maxResult;

    private UIPanel thisPa;
    private GameObject[] resultChild;
    private bool startBool;
    public  float wait = 10;
    private float timeCount;
    private int count;
    private UISprite btnOkSp;
    private UIButton btnOkBtn;
    private UISprite btnOkTextImg;

    private GaraponController garaponController;


    //結果配置
    public void makePrefab(int c,int rank,int kind,int pid,int pid2,int rid,string txt){
        GameObject newPrefab;
        newPrefab = Instantiate(resultPrefab)as GameObject;
        newPrefab.transform.parent = this.gameObject.transform;
        newPrefab.transform.localPosition = new Vector3(0,0,0);
        newPrefab.transform.localScale = new Vector3(1,1,1);
        newPrefab.name  = string.Format("GaraponResult{0}",c);
        GaraponResultProperty newPro = newPrefab.GetComponent<GaraponResultProperty>();
        newPro.init(c,rank,kind,pid,pid2,rid,txt);
        // maxResult counts the instances created. initWithPosition finds them as
        // GaraponResult1..maxResult, so c must run from 1 upward without gaps.
        maxResult++;
    }
    //配置の位置調整
    public void initWithPosition(){
        resultChild = new GameObject[maxResult];
        for (int i=0;i<maxResult;i++){
            // Find returns null for a missing name, and reading .gameObject on it then throws.
            GameObject thisObj = this.gameObject.transform.Find(string.Format("GaraponResult{0}",i+1)).gameObject;
            resultChild[i]=thisObj; 
            Vector3 pos;
            //メダル数で配置位置計算
            switch(maxResult){
                case 1:
                    pos = new Vector3(0,0,0);
                    break;
                case 2:
                    pos = new Vector3(-306+204*(i+1),0,0);
                    break;
                case 3:
                    pos = new Vector3(-408+204*(i+1),0,0);
                    break;
                case 4:
                    pos = new Vector3(-510+204*(i+1),0,0);
                    break;
                case 5:
                    pos = new Vector3(-612+204*(i+1),0,0);
                    break;
                default:
                    if (i<=4){
                        pos = new Vector3(-612+204*(i+1),106,0);
                    }else{
                        pos = new Vector3(-612+204*(i+1-5),-104,0);
                    }
                    break;
            }
            resultChild[i].transform.localPosition = pos;
        }
    }


    void Start(){
        garaponController = GameObject.Find("GaraponController").GetComponent<GaraponController>();
        thisPa = this.gameObject.GetComponent<UIPanel>();
        // The panel and the OK button parts stay hidden until startPlay and the end of the
        // sequence.
        thisPa.enabled = false;
        GameObject thisBtnOk = this.gameObject.transform.Find ("BtnOk").gameObject;
        GameObject thisBtnOkText =  thisBtnOk.transform.Find ("BtnSpriteJp").gameObject;
        btnOkSp = thisBtnOk.GetComponent<UISprite> ();
        btnOkSp.enabled = false;
        btnOkBtn = thisBtnOk.GetComponent<UIButton> ();
        btnOkBtn.enabled = false;
        btnOkTextImg = thisBtnOkText.GetComponent<UISprite> ();
        btnOkTextImg.enabled = false;
    }
    //遊び開始
    public void startPlay(){

        //取得タマしょぼくないかどうかSE用
        //山車の結果が低かったら値変更
        int rank = 10;
        //ランクが低い場合、低い値を使う
        foreach (GameObject c in resultChild){
            GaraponResultProperty childPro = c.GetComponent<GaraponResultProperty>();
            childPro.tamaView(true);
            //メダル以外
            if (childPro.prize_kind==1){
                // rank starts at 10 and keeps the best (lowest) prize_rank among prize_kind 1
                // results. If there are no such results it stays 10 and no voice plays.
                if (childPro.prize_rank<rank){
                    rank = childPro.prize_rank;
                }
            }
        }
        if(rank <= 2){
            AudioUtil.PlaySingleVoice(string.Format("garapon_rank_{0}", rank));
        }
        thisPa.enabled = true;
        startBool=true;
    }
    void Update () {
        if (startBool){
            // timeCount rises by one per frame, so wait is a frame count. It is never reset, so
            // once it reaches wait every later frame runs the check.
            timeCount++;
            if (timeCount>=wait){
                if (count==0){
                    //はじめのやつ
                    resultStart(count);
                }else{
                    GaraponResultProperty before = resultChild[count-1].GetComponent<GaraponResultProperty>();
                    // The next result starts only once the previous one's resultEnd returns false.
                    bool flag = before.resultEnd();
                    //前の演出終わったら
                    if (!flag){
                        // When count passes the last index, every result has played and the OK
                        // button is shown.
                        if (resultChild.Length > count){
                            resultStart(count);
                        }else{
                            startBool = false;
                            //okボタン表示
                            btnOkSp.enabled = true;
                            btnOkBtn.enabled = true;
                            btnOkTextImg.enabled = true;
                            garaponController.garaponResult = true;
                        }
                    }
                }
            }
        }
    }
    //個別開始
    void resultStart(int i){
        GaraponResultProperty result = (GaraponResultProperty)resultChild[i].GetComponent<GaraponResultProperty>();
        result.startPlay();

        // 出力してい報酬によって、SE出す
        if(result.prize_rank == 1) {
            AudioPlayer.PlaySE("Garapon_L");
        } else if(result.prize_rank < 4) {
            AudioPlayer.PlaySE("Garapon_M");
        } else if(result.prize_rank == 4) {
            // 4位のSEを出す
            AudioPlayer.PlaySE("Garapon_S");
        }
        // Advancing count makes Update wait on this result before starting the next.
        count++;
    }
    //okボタン押した
    public void pushOkBtn(){
        garaponController.ClickOKButton();
    }   
}
