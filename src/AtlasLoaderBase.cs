/*
 * Swaps localized textures into UIAtlas materials, first from Resources in Awake and then from
 * downloaded asset bundles. Start keeps only the master-data bundles whose type is in the priority
 * table, sorts them and queues them. After waitFrames frames, several worker enumerators drain
 * that shared queue. Each worker builds a Loader through the subclass's LoaderFactory and polls it
 * once per frame until it reports finished. A Loader downloads one bundle, puts each listed
 * texture on its atlases, then unloads the bundle, while the static progress, isRunning and
 * isFinishLoad expose the run to other code.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using GalmeNo;
using System.Collections.Generic;

public abstract class AtlasLoaderBase : MonoBehaviour
{
	/// <summary>
	/// Handles one bundle as a state machine polled through Downloading: idle, downloading,
	/// applying textures step by step, then cleared.
	/// </summary>
	protected class Loader
	{
		private string url = string.Empty;
		private string bundleName = string.Empty;
		private int version;
		private int checksum;
		private bool complete;
		private bool downloading;
		/// <summary>
		/// Holds the texture-applying enumerator once a download succeeds; Downloading advances it
		/// one step per call.
		/// </summary>
		private IEnumerator setTexture;
		public int errorCount { get; private set; }

		/// <summary>
		/// Maps lowercase image name to every atlas that takes that texture; resources naming the
		/// same image share one list.
		/// </summary>
		private Dictionary<string, List<UIAtlas>> atlasCache = new Dictionary<string, List<UIAtlas>>();

		public Loader(string baseURL, string bundle, int versionNo, int checksum, Dictionary<string, string> loadAtlas)
		{
			this.url = baseURL;
			this.bundleName = bundle;
			this.version = versionNo;
			this.checksum = checksum;

			this.downloading = false;
			// With nothing to load the loader starts complete, so the first Downloading call
			// clears it and returns false without downloading.
			this.complete = loadAtlas.Count == 0;
			this.errorCount = 0;

			this.setTexture = null;

			foreach(var e in loadAtlas)
			{
				var resourceName = e.Key;
				// Lowercased because SetTexture matches file names from the bundle's asset paths,
				// which Unity reports in lower case.
				var imageName = e.Value.ToLower();

				var go = Resources.Load<GameObject>(resourceName);
				var atlas = go.GetComponent<UIAtlas>();
				// Registered in RefCache before its texture arrives, so lookups find the atlas
				// while it still shows its old texture.
				RefCache.Set(resourceName, atlas);

				if (!atlasCache.ContainsKey(imageName))
				{
					atlasCache[imageName] = new List<UIAtlas>();
				}

				atlasCache[imageName].Add(atlas);
			}
		}

		/// <summary>
		/// Returns true while work remains. The first call starts the download, later calls return
		/// early until a callback clears downloading, then step the texture enumerator, and the
		/// call after it ends clears the loader and returns false. A failed download ends the same
		/// way, since OnFailed marks it complete.
		/// </summary>
		public bool Downloading()
		{
			if (this.downloading)
			{
				return true;
			}

			if (this.setTexture != null)
			{
				if (this.setTexture.MoveNext())
				{
					return true;
				}

				this.setTexture = null;
				this.complete = true;
			}

			if (this.complete)
			{
				this.Clear();
				return false;
			}

			AssetLoader.LoadAsync(url, this.bundleName, this.version, this.checksum, this.OnSucceed, this.OnFailed);
			this.downloading = true;

			return true;
		}

		private void Clear()
		{
			foreach(var e in this.atlasCache)
			{
				e.Value.Clear();
			}
			this.atlasCache.Clear();
			this.atlasCache = null;
			AssetLoader.Unload(this.bundleName);
		}

		/// <summary>
		/// For each bundle asset whose bare file name matches a cached image name, loads it as a
		/// Sprite and puts its texture on every atlas in that group; misses, failed loads and
		/// sprites without a texture are skipped.
		/// </summary>
		private IEnumerator SetTexture(AssetBundle bundle)
		{
			foreach(var path in bundle.GetAllAssetNames())
			{
				// For example, a path such as assets/l10n/title_logo.png gives title_logo.
				var assetName = Path.GetFileNameWithoutExtension(path);

				if (!this.atlasCache.ContainsKey(assetName))
				{
					continue;
				}

				var request = bundle.LoadAssetAsync<Sprite>(assetName);
				// This enumerator is stepped by hand from Downloading, so the yielded request
				// reaches no scheduler; it only splits the work across polls.
				yield return request;

				var texture = request.asset as Sprite;
				request = null;

				if (texture == null)
				{
					continue;
				}

				var newTexture = texture.texture;

				if (newTexture == null)
				{
					continue;
				}

				foreach(var atlas in this.atlasCache[assetName])
				{
					var oldTexture = atlas.spriteMaterial.mainTexture;

					atlas.spriteMaterial.mainTexture = newTexture;
					atlas.MarkAsChanged();

					// A null old texture or the atlas_dummy placeholder is left alone; any other
					// previous texture is unloaded now that it is replaced.
					if (oldTexture == null)
					{
						continue;
					}

					if (oldTexture.name.Equals("atlas_dummy"))
					{
						continue;
					}

					Resources.UnloadAsset(oldTexture);
				}
			}
		}

		private void OnSucceed(AssetBundle bundle, bool fromCache)
		{
			this.downloading = false;
			// Only stores the enumerator; the texture work runs on later Downloading calls.
			this.setTexture = this.OnSucceedImpliments(bundle, fromCache);
		}

		private IEnumerator OnSucceedImpliments(AssetBundle bundle, bool fromCache)
		{
			var e = this.SetTexture(bundle);
			while(e.MoveNext())
			{
				yield return e.Current;
			}
		}

		private void OnFailed(string errorMessage)
		{
			// Marking complete lets the next Downloading call clear the loader and return false,
			// so a failed bundle does not stall its worker.
			this.complete = true;
			this.downloading = false;
			++this.errorCount;
		}
	}

	/// <summary>
	/// LoadAtlasのWaitFrame
	/// </summary>
	public int waitFrames = 5;

	/// <summary>
	/// 優先度 使用頻度の高いものから順番に定義
	/// </summary>
	private static Dictionary<AssetBundleVersion.TYPE, int> priority = new Dictionary<AssetBundleVersion.TYPE, int>()
	{
		{ AssetBundleVersion.TYPE.L10nImage, 0 },
		{ AssetBundleVersion.TYPE.L10nLang, 1 },
		{ AssetBundleVersion.TYPE.L10nLang2, 2 },
		{ AssetBundleVersion.TYPE.L10nMenu, 3 },
		{ AssetBundleVersion.TYPE.L10nModal, 4 },
		{ AssetBundleVersion.TYPE.L10nBargainImage, 5 },
		{ AssetBundleVersion.TYPE.L10nBattleImage, 6 },
		{ AssetBundleVersion.TYPE.L10nEventMissionImage, 7 },
		{ AssetBundleVersion.TYPE.L10nGachaImage, 8 },
		{ AssetBundleVersion.TYPE.L10nItemImage, 9 },
		{ AssetBundleVersion.TYPE.L10nMissionImage, 10 },
		{ AssetBundleVersion.TYPE.L10nRankingImage, 11 },
		{ AssetBundleVersion.TYPE.L10nResultImage, 12 },
		{ AssetBundleVersion.TYPE.L10nSessionImage, 13 },
		{ AssetBundleVersion.TYPE.L10nSkillImage, 14 },
		{ AssetBundleVersion.TYPE.L10nYellImage, 15 },
		{ AssetBundleVersion.TYPE.CosplayImage, 16 },
		{ AssetBundleVersion.TYPE.AdultHiroshiImage, 17 },
		{ AssetBundleVersion.TYPE.AdultMisaeImage, 18 },
		{ AssetBundleVersion.TYPE.AdultActionKamenImage, 19 },
		{ AssetBundleVersion.TYPE.SupporterImage, 20 },
	};

	/// <summary>
	/// Progress値 (0～1固定)
	/// </summary>
	public static float progress { get; private set; }

	/// <summary>
	/// 完了
	/// </summary>
	public static bool isFinishLoad { get; private set; }

	/// <summary>
	/// 実行中
	/// </summary>
	public static bool isRunning { get; private set; }

	/// <summary>
	/// BaseUrl
	/// </summary>
	private string baseURL { get { return Config.Get("Url", "AssetBundle"); } }

	/// <summary>
	/// ダウンロードキュー
	/// </summary>
	private Queue<AssetBundleVersion> queue { get; set; }

	/// <summary>
	/// ダウンロードリスト
	/// </summary>
	private List<AssetBundleVersion> list { get; set; }

	/// <summary>
	/// 開始処理
	/// </summary>
	private void Awake()
	{
		// リソース側のアトラスを参照タイミングのものは先に生成しておく
		this.LoadAtlasFromResources();
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	private void Start()
	{
		// DLリストからDL優先順のリスト作成
		this.list = GameData.masterData.GetList("asset_bundle_version")
			.ConvertAll<AssetBundleVersion>((Dictionary<string, string> o) =>
			{
				return (AssetBundleVersion)o;
			})
			.Where((AssetBundleVersion abv) =>
			{
				// Keeps only types in the priority table, which also means GetPriority below never
				// meets a missing key.
				return priority.ContainsKey(abv.type_id);
			})
			.OrderBy((AssetBundleVersion abv) =>
			{
				// Lower numbers first, so L10nImage (0) downloads before SupporterImage (20).
				return this.GetPriority(abv);
			})
			.ToList<AssetBundleVersion>();

		// DLに要求するキュー作成
		this.queue = new Queue<AssetBundleVersion>(this.list);

		AtlasLoaderBase.isFinishLoad = false;
		AtlasLoaderBase.isRunning = true;
		AtlasLoaderBase.progress = 0f;

		// コルーチン開始
		this.StartCoroutine("LoadAtlasAsync", this.waitFrames);
	}

	/// <summary>
	/// 開放
	/// </summary>
	private void OnDestroy()
	{		
		// Stopping by name works because Start launched the coroutine with the string overload.
		this.StopCoroutine("LoadAtlasAsync");

		AtlasLoaderBase.isFinishLoad = true;
		AtlasLoaderBase.isRunning = false;

		// Resources付けもの解放
		foreach(var abv in this.list)
		{
			// Every listed bundle is unloaded by name, whether or not its loader already unloaded
			// it in Clear.
			GalmeNo.AssetLoader.Unload(abv.bundle_name);
		}
	}

	/// <summary>
	/// アトラスの非同期取得
	/// </summary>
	private IEnumerator LoadAtlasAsync(int wait)
	{
		using(new ObjectDisposer(this))
		using(new ScopeGuard(() => AtlasLoaderBase.isFinishLoad = true))
		{
			int i = 0;
			while(i < wait)
			{
				yield return null;
				i++;
			}

			// Unity runs the yielded enumerator as a nested coroutine and resumes here only when
			// it ends.
			yield return this.LoadAtlasFromAssetBundles();

		}
	}

	/// <summary>
	/// リソースからAssetBundle化されていないアトラスを取得
	/// </summary>
	private void LoadAtlasFromResources()
	{
		// Each pair maps an atlas prefab path in Resources to a texture name under the L10nAtlas
		// folder.
		foreach(var pair in this.GetAtlasFromResources())
		{
			var go = Resources.Load<GameObject>(pair.Key);
			var atlas = go.GetComponent<UIAtlas>();


			var materialTexture = atlas.spriteMaterial.mainTexture;
			var textTexture = Resources.Load<Texture2D>(string.Format("L10nAtlas/{0}", pair.Value));

			atlas.spriteMaterial.mainTexture = textTexture;
			atlas.MarkAsChanged();
			RefCache.Set(pair.Key, atlas);

			// The old texture is unloaded only if it exists, is not the placeholder and its name
			// differs from the new one, so a texture already in place is kept.
			if (materialTexture != null && 
				!materialTexture.name.Equals("atlas_dummy") &&
				!materialTexture.name.Equals(textTexture.name))
			{
				Resources.UnloadAsset(materialTexture);
			}
		}
	}

	protected abstract Dictionary<string, string> GetAtlasFromResources();

	/// <summary>
	/// AssetBundleからアトラスを取得
	/// </summary>
	private IEnumerator LoadAtlasFromAssetBundles()
	{
		using(new ObjectDisposer(this))
		using(new ScopeGuard(() => AtlasLoaderBase.isFinishLoad = true))
		{
			// At least two workers, else one per core: 1 core gives 2, 8 cores give 8.
			var pararelCount = Mathf.Max(2, SystemInfo.processorCount);
			IEnumerator<object>[] coroutines = new IEnumerator<object>[pararelCount];

			for(var i = 0; i < pararelCount; ++i)
			{
				coroutines[i] = this.LoadAtlasAsyncCoroutine();
			}

			yield return null;

			bool isProcessing = false;
			do
			{
				isProcessing = false;

				for(var i = 0; i < pararelCount; ++i)
				{
					// Every worker steps once per frame and the loop runs while any still has
					// work; their yielded values are ignored.
					isProcessing |= coroutines[i].MoveNext();
				}

				yield return null;
			} while(isProcessing);

			for(var i = 0; i < pararelCount; ++i)
			{
				coroutines[i].Dispose();
				coroutines[i] = null;
			}

			coroutines = null;

			yield return null;
			// After all loaders finish, unused assets are swept and this waits until the sweeper
			// stops running.
			AssetSweeper.UnloadUnusedAssets();

			while(AssetSweeper.isRunning)
			{
				yield return null;
			}
		}
	}

	private IEnumerator<object> LoadAtlasAsyncCoroutine()
	{
		// Progress is the dequeued share of the queue length this worker first saw: 10 with 7 left
		// gives 0.3.
		var maxCount = this.queue.Count;
		while(this.queue.Count > 0)
		{
			// abvを取り出す
			var abv = this.queue.Dequeue();

			// DL用のローダー作成
			var loader = this.LoaderFactory(abv);
			// A null loader skips the bundle with no frame wait.
			if(loader == null)
			{
				continue;
			}

			// 1フレーム待つ
			yield return null;

			// ダウンロードが終わるまで待ち続ける
			while(loader.Downloading())
			{
				yield return null;
			}

			// プログレスアビューの更新
			progress = (maxCount - queue.Count) / (float)maxCount;
		}

		// A worker finding the queue empty sets progress to 1 even while others still poll their
		// last loaders.
		progress = 1.0f;
		yield break;
	}

	/// <summary>
	/// 優先度を取得
	/// </summary>
	private int GetPriority(AssetBundleVersion abv)
	{
		return priority[abv.type_id];
	}

	/// <summary>
	/// ローダの作成
	/// </summary>
	protected abstract Loader LoaderFactory(AssetBundleVersion abv);

	/// <summary>
	/// ローダの作成ヘルパ
	/// </summary>
	protected Loader CreateLoader(AssetBundleVersion abv, Dictionary<string, string> loadAtlas)
	{
		// Fills in the configured base URL and the bundle's name, version and checksum for
		// LoaderFactory implementations.
		return new Loader(this.baseURL, abv.bundle_name, abv.version, abv.checksum, loadAtlas);
	}

	/// <summary>
	/// ログ出力
	/// </summary>
	[System.Diagnostics.Conditional("ATLAS_LOADER_BASE_LOGOUT")]
	static void Logout(object message)
	{
	}

    /// <summary>
    /// ログ出力
    /// </summary>
    [System.Diagnostics.Conditional("ATLAS_LOADER_BASE_LOGOUT")]
    static void Logout(object message, UnityEngine.Object context)
    {
    }
}
