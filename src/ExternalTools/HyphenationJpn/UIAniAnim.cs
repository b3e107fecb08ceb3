/*
 * Drives Unity Animator and ParticleSystem objects by name through string commands, and also holds
 * a Japanese line-wrapping helper for NGUI labels. A controller's add finds a scene object,
 * attaches an AniSetAnimatorScript or AniSetParticleScript to it, keeps that script in a list and
 * wraps the object in a new parent. action then resolves a name, or "all", and maps a command
 * string such as "play" or "reverseLR" onto the attached script. AniParamClass carries speed,
 * motion, loop and visibility settings, and the attached script keeps the passed instance as its
 * own state. galaxySpotlightEffectScript uses both controllers to sequence a spotlight animation
 * and confetti particles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AniCtrAnimatorClass : AniCtrClass {
	public AniCtrAnimatorClass () {
	}
	
	//------------------------
	//登録
	public void add(string name) {
		// GameObject.Find returns only active objects, and the result is dereferenced at once, so
		// the named object must exist and be active when add runs.
		GameObject childgobj = GameObject.Find(name).gameObject;
		Animator anim = childgobj.GetComponent<Animator>();
		if(anim != null) {
			// The script is attached only when an Animator is present, and it keeps that reference
			// for its per-frame end check and for play and stop.
			AniSetAnimatorScript ss = childgobj.AddComponent<AniSetAnimatorScript>();
			ss.animator = anim;
			
			// Count after Add is one-based, so the first registration gets a wrapper named
			// "parent1", the second "parent2".
			aniListAnimator.Add( ss );
			
			//親object挿入
			setParent( childgobj, aniListAnimator.Count.ToString() );
		} else {
			nullOutputLog(name + "<Animator>");
		}
	}
	//------------------------
	//AniSetAnimatorScriptのGET
	public AniSetAnimatorScript getAniSet ( string name ) {
		// setFind fills aniSetAnimator as a side effect; when no name matches, null is returned
		// here.
		setFind( name );
		
		return aniSetAnimator;
	}
	
	//------------------------
	//アクション
	public override void action(string name, string ctr, AniParamClass pm = null) {
		// The base call stores pm, or a fresh default AniParamClass, in aniParam before setAction
		// reads it.
		base.action(name, ctr, pm);
		
		// The literal name "all" sends the command to every registered Animator script, so an
		// object named "all" cannot be addressed alone.
		if (name != "all") {
			if( setFind(name) ) {
				setAction<AniSetAnimatorScript>( aniSetAnimator, ctr );
			}
		} else {
			foreach( AniSetAnimatorScript asas in aniListAnimator ) {
				setAction<AniSetAnimatorScript>( asas, ctr );
			}
		}
	}
}

/// <summary>
/// Shared registry and command dispatch; the lookup fields are overwritten by every setFind, so
/// each getter reads them right after its own lookup.
/// </summary>
public class AniCtrClass {
	/// <summary>
	/// gameobj and infoState hold the last setFind result and are reset to null at the start of
	/// each lookup.
	/// </summary>
	protected GameObject gameobj;
	protected AniParamClass infoState;
	/// <summary>
	/// aniParam is the parameter object of the latest action call; setAction hands it, possibly
	/// changed, to the attached script.
	/// </summary>
	protected AniParamClass aniParam;
	
	//AniSetAnimatorScript管理用
	protected List<AniSetAnimatorScript> aniListAnimator;
	protected AniSetAnimatorScript aniSetAnimator;
	//AniSetParticleScript管理用
	protected List<AniSetParticleScript> aniListParticle;
	protected AniSetParticleScript aniSetParticle;
	
	public AniCtrClass () {
		//Animationデータ保存用
		gameobj  = null;
		infoState  = null;
		aniParam = null;
		aniListAnimator = new List<AniSetAnimatorScript>();
		aniSetAnimator = null;
		aniListParticle = new List<AniSetParticleScript>();
		aniSetParticle = null;
	}
	//------------------------
	//データなし
	protected void nullOutputLog(string name) {
	}
	//------------------------
	//挿入
	protected void setParent(GameObject childgobj, string strcount) {
		// Inserts an empty wrapper between the child and its former parent, placed at the child's
		// local position; reverseplay later mirrors this wrapper's scale, so the flip happens
		// around that point.
		GameObject parentgobj = new GameObject("parent" + strcount);
		parentgobj.transform.parent = childgobj.transform.parent;
		parentgobj.transform.localPosition = new Vector3( childgobj.transform.localPosition.x, childgobj.transform.localPosition.y, childgobj.transform.localPosition.z );
		parentgobj.transform.localRotation = Quaternion.Euler( childgobj.transform.localRotation.x, childgobj.transform.localRotation.y, childgobj.transform.localRotation.z );
		parentgobj.transform.localScale    = new Vector3( 1, 1, 1 );
		// Setting transform.parent keeps the child's world placement, so its local position
		// becomes an offset from the wrapper.
		childgobj.transform.parent = parentgobj.transform;
		// The wrapper takes the child's layer so both sit on the same layer.
		parentgobj.layer = childgobj.layer;
	}
	//------------------------
	//検索用
	protected bool setFind( string name ) {
		// Animator entries are searched before particle entries and the first match wins; the
		// compared name is the GameObject name of the attached script.
		bool ret = false;
		gameobj  = null;
		infoState  = null;
		
		//Animator
		if( !ret ) {
			// List.Find yields null on no match, which also clears aniSetAnimator for getAniSet.
			aniSetAnimator = aniListAnimator.Find(delegate(AniSetAnimatorScript sas){
				return sas.name == name;
			});
			if( aniSetAnimator != null ) {
				gameobj  = aniSetAnimator.gameObject;
				// getState refreshes isPlay on the script's state and returns that same object,
				// not a copy.
				infoState  = aniSetAnimator.getState();
				ret = true;
			}
		}
		//Particle
		if( !ret ) {
			aniSetParticle = aniListParticle.Find(delegate(AniSetParticleScript sps){
				return sps.name == name;
			});
			if( aniSetParticle != null ) {
				gameobj  = aniSetParticle.gameObject;
				infoState  = aniSetParticle.getState();
				ret = true;
			}
		}
		
		if( !ret ) {
			nullOutputLog(name);
		}
		
		return ret;
	}
	//------------------------
	//設定IndexをGET
	protected int setFindIndex(string name) {
		// Returns an index into whichever list matched, or -1; the caller cannot tell which list
		// the index belongs to.
		int ret = -1;
		bool isFlag = false;

		//Animator -> Index
		if (!isFlag) {
			ret = aniListAnimator.FindIndex(delegate(AniSetAnimatorScript ss){
				return ss.name == name;
			});
			if( ret != -1 ) {
				isFlag = true;
			}
		}
		//Particle ->
		if (!isFlag) {
			ret = aniListParticle.FindIndex(delegate(AniSetParticleScript ss){
				return ss.name == name;
			});
			if( ret != -1 ) {
				isFlag = true;
			}
		}
		
		//データなし
		if (!isFlag) {
			nullOutputLog(name);
		}
		
		return ret;
	}
	//------------------------
	//コントローラ
	protected void setAction<T>( T ss, string ctr ) where T : AniSetClass {
		// Unknown command strings have no effect. The speed commands change the shared aniParam in
		// place before play: from the default speed 1, playback gives -1, playforward 2 and skip
		// 100.
		switch(ctr) {
		case "play": 	   ss.play( aniParam );break;
		case "stop": 	   ss.stop();break;
		case "playback":   aniParam.speed = aniParam.speed * -1;	ss.play( aniParam );break;
		case "playforward":aniParam.speed = aniParam.speed * 2;   	ss.play( aniParam );break;
		case "skip":	   aniParam.speed = aniParam.speed * 100;   ss.play( aniParam );break;
		case "reverseLR":  ss.reverseplay("LR",  aniParam ); break;
		case "reverseUD":  ss.reverseplay("UD",  aniParam ); break;
		case "reverseUDLR":ss.reverseplay("UDLR",aniParam ); break;
		case "visible":	   ss.setVisible( aniParam ); break;
		case "loop":       ss.setLoop( aniParam ); break;
		}
	}
	//------------------------
	//アクションコントローラ
	public virtual void action(string name, string ctr, AniParamClass pm = null) {
		// A null pm becomes the defaults: speed 1, motionId 999, visible and not looping.
		if(pm == null ) {
			pm = new AniParamClass();
		}
		aniParam = pm;
	}
	//------------------------
	//
	//GameObjectのGET
	public GameObject getGameObject( string name ) {
		// Returns null when nothing is registered under name.
		setFind( name );
		return gameobj;
	}

	//State情報GET
	public AniParamClass getState( string name ) {
		// Looks up the entry by name and returns its current state.
		setFind( name );
		return infoState;
	}
	//リストのデータ見る
	public void listIndexView() {
		foreach (AniSetAnimatorScript hoge in aniListAnimator) {
		}
		foreach (AniSetParticleScript hoge in aniListParticle) {
		}
	}
}

public class AniCtrParticleClass : AniCtrClass {
	public AniCtrParticleClass () {
	}
	//------------------------
	//登録
	public void add(string name) {
		// Same registration flow as the Animator controller, keyed on a ParticleSystem component.
		GameObject childgobj = GameObject.Find(name).gameObject;
		ParticleSystem particle = childgobj.GetComponent<ParticleSystem>();
		if(particle != null) {
			AniSetParticleScript ss = childgobj.AddComponent<AniSetParticleScript>();
			ss.particle = particle;
			aniListParticle.Add( ss );
			
			//親object挿入
			setParent( childgobj, aniListParticle.Count.ToString() );			
		} else {
			nullOutputLog(name + "<ParticleSystem>");
		}
	}
	//------------------------
	//AniSetParticleScriptのGET
	public AniSetParticleScript getAniSet ( string name ) {
		setFind( name );
		return aniSetParticle;
	}

	//------------------------
	//アクション
	public override void action(string name, string ctr, AniParamClass pm = null) {
		base.action(name, ctr, pm);
		
		// As with Animator entries, "all" applies the command to every registered particle script.
		if (name != "all") {
			if( setFind(name) ) {
				setAction<AniSetParticleScript>( aniSetParticle, ctr );
			}
		} else {
			foreach( AniSetParticleScript asps in aniListParticle ) {
				setAction<AniSetParticleScript>( asps, ctr );
			}
		}
	}
}

/// <summary>
/// Per-object Animator adapter; it reads only layer 0, both for the loop flag and for end
/// detection.
/// </summary>
public class AniSetAnimatorScript : AniSetClass {
	//Animationオブジェクト
	public Animator animator;
	
	public AniSetAnimatorScript () {

	}
	
	//初期化
	public void Start(){
		// Seeds the loop flag from the Animator's current state on layer 0.
		state.isLoop = animator.GetCurrentAnimatorStateInfo(0).loop;
		setLoop( state );
	}

	//更新 - Loopがfalse時、終了を通知しておわり
	public void Update(){
		float nt;
		AnimatorStateInfo st = animator.GetCurrentAnimatorStateInfo(0);
		// The fractional part gives the position within the current cycle: normalizedTime 2.97
		// becomes 0.97, which passes the 0.95 threshold.
		nt = st.normalizedTime % 1.0f;
		// isPlay is cleared below, so the end callback fires once until play sets it again.
		if( nt >= 0.95f && isPlay ) {
			
			//最後
			if( !st.loop ) {
				//通知
				if(endEventDelegate != null) {
					endEventDelegate( isDelegate );
				}
				isPlay = false;
			} else if( st.loop && !state.isLoop ) {//ループ設定が外された時のみ停止
				stop();
			}
		}
	}
	
	//------------------------
	//Animationの再生
	//Public
	public override void play(AniParamClass pm){
		base.play( pm );
		
		state.motionVar = pm.motionVar;
		state.motionId = pm.motionId;
		state.speed = pm.speed;
		
		//モーション指定なしの場合は設定しない
		if( state.motionId != 999 ) {
			// Sets the integer Animator parameter named by motionVar, "motion" by default, to
			// motionId.
			animator.SetInteger(state.motionVar, state.motionId );
		}
		// A negative speed from "playback" is passed straight to the Animator.
		animator.speed = pm.speed;
	}

	//Public
	public override void stop(){
		base.stop();
		
		// Zero speed freezes the Animator on its current frame rather than resetting its state.
		state.speed = 0.0f;
		animator.speed = state.speed;
	}
	
	//Public
	public override void reverseplay(string move, AniParamClass pm ) {
		base.reverseplay(move, pm);
		
		// The wrapper is mirrored first, then the clip plays with pm.
		play(pm);
	}
}

/// <summary>
/// Instances are shared by reference: play, setVisible and setLoop store the passed object as the
/// script's state, so later changes to it show up in getState.
/// </summary>
public class AniParamClass {
	public bool isPlay = false;
	public bool isLoop = false;
	public bool isVisible = true;
	//
	public float speed = 1.0f;
	//
	public string motionVar = "motion";
	/// <summary>
	/// 999 means no motion change; play skips SetInteger for it.
	/// </summary>
	public int motionId = 999;
}

public class AniSetClass : MonoBehaviour {
	/// <summary>
	/// endEventDelegate receives isDelegate when an Animator clip reaches its end without looping.
	/// </summary>
	public delegate void endEvent(bool isAction);
	public endEvent endEventDelegate;
	//通知かストップか
	public bool isDelegate = true;
	
	/// <summary>
	/// Starts true; galaxySpotlightEffectScript issues stop right after registration, so getState
	/// then reports not playing.
	/// </summary>
	protected bool isPlay = true;
	//引き継ぐ値をこの変数に代入
	protected AniParamClass state = new AniParamClass();	
	
	//------------------------
	//アニメーション再生
	public virtual void play(AniParamClass pm) {
		state = pm;
		isPlay = true;
	}
	//------------------------
	//アニメーション終了
	public virtual void stop() {
		isPlay = false;
	}//------------------------
	//反転（ミラー）
	public virtual void reverseplay(string move, AniParamClass pm) {
		switch( move ) {
		// Scale is assigned, not multiplied, so repeating "LR" keeps a single flip, and an unknown
		// move falls back to a left-right flip. The parent here is the wrapper from setParent, so
		// the script must have been registered through add.
		case "LR" : transform.parent.localScale = new Vector3( -1, 1, 1); 	break;
		case "UD" : transform.parent.localScale = new Vector3( 1, -1, 1);	break;
		case "UDLR" : transform.parent.localScale = new Vector3( -1, -1, 1);break;
		default  : transform.parent.localScale = new Vector3( -1, 1, 1);		break;
		}
	}
	//表示のみ
	public virtual void setVisible(AniParamClass pm) {
		state = pm;
		// Deactivating the object also stops Update on this script, since the script lives on the
		// same object.
		gameObject.SetActive( pm.isVisible );
	}
	//Loop設定のみ
	public virtual void setLoop (AniParamClass pm) {
		state = pm;
		state.isLoop = pm.isLoop;
	}
	//
	//ステータスGET
	public virtual AniParamClass getState () {
		// isPlay is kept outside state, so it is copied in before the state is handed out.
		state.isPlay = isPlay;
		
		return state;
	}
}

public class AniSetParticleScript : AniSetClass {
	//Particleオブジェクト
	public ParticleSystem particle;
	//
	public AniSetParticleScript () {
	}
	//------------------------
	//Animationの再生
	public override void play(AniParamClass pm){
		base.play( pm );
		
		// Particle play ignores speed and motion in pm; only the shared state and isPlay are
		// updated by the base.
		particle.Play();
	}
	
	//------------------------
	//アニメーション終了
	public override void stop() {
		base.stop();
		
		particle.Stop();
	}
	//------------------------
	//反転（ミラー）
	public override void reverseplay(string move, AniParamClass pm) {
		base.reverseplay(move, pm);
		
		play( pm );
	}
}

/// <summary>
/// Sequences a spotlight animation with confetti; callers use onPointCountComp, onAnimeStop and
/// onAnimeParticleStart, and callbackFunc is raised when the spotlight clip ends without looping.
/// </summary>
public class galaxySpotlightEffectScript : MonoBehaviour {
	private AniCtrAnimatorClass antCtr;
	private AniCtrParticleClass psCtr;
	/// <summary>
	/// Set when a start request arrives while the spotlight is playing; onAnimeStop then restarts
	/// the clip instead of stopping it.
	/// </summary>
	private bool isPointCount;

	public System.Action callbackFunc;

	private void Start() {
		//1回切りカウンタ
		isPointCount = false;

		antCtr = new AniCtrAnimatorClass();
		antCtr.add("GalaxySpotlightEffect");
		AniSetAnimatorScript ss1 = antCtr.getAniSet("GalaxySpotlightEffect");
		// The flag passed by endEventDelegate is ignored; only callbackFunc is raised.
		ss1.endEventDelegate = delegate(bool isSelected) {
			if(this.callbackFunc != null) {
				this.callbackFunc();
			}
		};
		// Stopping at once sets speed 0 and isPlay false, so the first onPointCountComp starts
		// playback.
		antCtr.action("GalaxySpotlightEffect", "stop");

		psCtr = new AniCtrParticleClass();
		psCtr.add("psStarResult");
		psCtr.add("psConfettiWhite");
		psCtr.add("psConfettiRed");
		psCtr.add("psConfettiBlue");
		psCtr.add("psConfettiYellow");
		// All five particle objects start hidden; onAnimeParticleStart shows them with a default
		// parameter.
		AniParamClass pm = new AniParamClass();
		pm.isVisible = false;
		psCtr.action("all", "visible", pm);
	}
	
	public void onPointCountComp() {

		AniParamClass state = antCtr.getState("GalaxySpotlightEffect");
		
		//再生中でなければ開始
		if(!state.isPlay) {
			onAnimeStart();
		} else {
			isPointCount = true;
		}
		
	}
	public void onAnimeStart() {
		antCtr.action("GalaxySpotlightEffect", "play");
	}
	public void onAnimeStop() {
		if(!isPointCount) {
			antCtr.action("GalaxySpotlightEffect", "stop");
		} else {
			isPointCount = false;
			// A queued request restarts the clip once and clears the flag, so the next stop really
			// stops.
			onAnimeStart();
		}
	}
	public void onAnimeParticleStart() {
		AniParamClass pm = new AniParamClass();
		// A default AniParamClass has isVisible true, so this shows every particle object before
		// play.
		psCtr.action("all", "visible", pm);
		psCtr.action("all", "play");
	}
}

//描画順番の強制（ＵＩの後に書く用に設定）
public class renderFrontThanNGUI : MonoBehaviour {
	/// <summary>
	/// 4000 is the value of Unity's Overlay render queue.
	/// </summary>
	[SerializeField] private int rQueue = 4000;
	void Start () {
		// Reading .material gives this renderer its own material instance, so the queue change
		// does not touch the shared asset.
		gameObject.GetComponent<Renderer>().material.renderQueue = rQueue;
		//全子要素に対して適用
		Transform ts = transform;
		// Only direct children are visited, not deeper descendants, and each one needs a Renderer
		// component.
		for (int i=0;i<ts.childCount;i++) {
			ts.GetChild(i).gameObject.GetComponent<Renderer>().material.renderQueue = rQueue;
		}
	}
	
	
}

namespace ExternalTools.HyphenationJpn {
	public class HyphenationJpn_NGUI {
		/// <summary>
		/// Returns orgText with line breaks moved so that no wrapped line starts with a character
		/// from justStart: the label wraps the text, any wrapped line that begins with such a
		/// character takes over the last character of the line above, and this repeats until
		/// wrapping the result adds no further breaks.
		/// </summary>
		public static string m_ConvWrapText (UILabel label, string orgText) {
			string strText = orgText;
			string wrapStr = string.Empty;
			
			// When Wrap fails, the label's current text is compared instead.
			if (!label.Wrap (strText,out wrapStr)) {
				wrapStr = label.text;
			}
			
			// If wrapping changes nothing, the text already fits and is returned as is.
			if (wrapStr.Equals (strText)) {
				return strText;
			}			
			
			//改行数を取得
			string strReturn = strText.Replace("\r\n","\n");
			// Japanese closing punctuation and small kana, which Japanese line-breaking rules keep
			// off the start of a line.
			string justStart = "、。）」』ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ";
			
			while (true) {				
				//改行ごとに変換
				int numReturn = (int)(strReturn.Split('\n').Length -1);
				string[] aryStrReturn =  strReturn.Split('\n');
				
				string wrapStrNeo = string.Empty;
				string joinString = string.Empty;

				for ( int i = 0; i <= numReturn; i++ ) {
					//条件分け
					if ( i > 0 ) {
						//２行目以降は末尾に改行コードを加える
						joinString += "\n";
					}				
					//改行ごとに区切ったstring
					string tmpText = (string)aryStrReturn[i];
					// Each explicit line is wrapped on its own, so only the label's automatic
					// breaks get adjusted.
					if (!label.Wrap (tmpText,out wrapStr)) {
						wrapStr = tmpText;
					}					
					
					if (wrapStr.Equals (tmpText)) {
						//ラベルの限界文字数以内ならこのまま書く。
						joinString += tmpText;
						
						continue;
					}
					
					//改行ごとに分ける
					int wrapReturn = wrapStr.Split('\n').Length -1;
					string[] aryWrapStr =  wrapStr.Split('\n');
					
					string wrapNeo1 = string.Empty;
					for ( int j = 0; j <= wrapReturn; j++ ) {
						
						string work = (string)aryWrapStr[j];

						string checkText = work.Substring( 0, ( 1 ) );
						//行頭禁則文字がきたら１個前の文字をくっつける
						if ( wrapNeo1.Length > 0 && ( justStart.IndexOf ( checkText ) >= 0 ) ) {
							string one = wrapNeo1.Substring ( ( wrapNeo1.Length - 1 ), 1 );
							wrapNeo1 = wrapNeo1.Substring ( 0, ( wrapNeo1.Length - 1 ) );
							work = one + work;
						}
						//条件分け
						if ( wrapNeo1.Length > 0 ) {
							//２行目以降は末尾に改行コードを加える
							wrapNeo1 += "\n";
						}					
						wrapNeo1 += work;
					}
					
					joinString += wrapNeo1;
					
				}	
				strReturn = joinString;				
				
				// Moving characters can shift breaks elsewhere; the loop ends only when Wrap
				// leaves the joined text unchanged.
				if (!label.Wrap (strReturn,out wrapStr)) {
					wrapStr = strReturn;
				}					

				if (strReturn.Equals (wrapStr)) {
					break;
				}
				
			}			
			return strReturn;
		}
	}
}
