/*
 * Starts at most one persistent profiler object that formats managed-heap statistics once per
 * second and sends them to DeviceDebug.Log. The static self field blocks a second start. The
 * coroutine then loops for as long as the object lives, and each CreateReport pass updates the
 * running peak and collection figures.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class MemoryInfo : MonoBehaviour
{
	/// <summary>
	/// Number of bytes in 1 kibibyte.
	/// </summary>
	const int KibiByte = 1024;

	/// <summary>
	/// Number of bytes in 1 mebibyte.
	/// </summary>
	const int MebiByte = 1048576;

	static GameObject self = null;
	long currentlyAllocated = 0;
	long peekAllocated = 0;
	long collectCount = 0;
	float collectFrequency = 0;
	float lastCollectTime = 0;

	public static void StartProfiling()
	{
		if (self != null)
		{
			return;
		}

		// オブジェクト生成
		self = new GameObject("MemoryProfiler__");
		MemoryInfo profile = self.AddComponent<MemoryInfo>();

		DontDestroyOnLoad(self);

		profile.StartProfilingImpl();
	}

	void StartProfilingImpl()
	{
		StartCoroutine("ReportUpdate");
	}

	IEnumerator ReportUpdate()
	{
		// 待ち時間の宣言
        var wait = new WaitForSeconds(1f);

        while (true)
        {
            DeviceDebug.Log(CreateReport());

            yield return wait;
        }
    }

	string CreateReport()
	{

		currentlyAllocated = GC.GetTotalMemory(false);
		// The peak is the largest value seen at report time, so short spikes between one-second
		// samples are missed.
		peekAllocated = peekAllocated < currentlyAllocated ? currentlyAllocated : peekAllocated;

        int _tmpcc = GC.CollectionCount(0);

        if (_tmpcc > collectCount)
        {
			float _tmprtsu = Time.realtimeSinceStartup;
			// Frequency is the time between two reports that saw the generation-0 count rise, not
			// the time per collection; on the first rise it is measured from the zero start value,
			// that is, from startup.
			collectFrequency = _tmprtsu - lastCollectTime;
			lastCollectTime = _tmprtsu;
			collectCount = _tmpcc;
		}

		StringBuilder sb = new StringBuilder();

		sb.Append("-------------------------------------\n");
		sb.Append(string.Format("Currently Allocated  : {0,6:0.00} MiB\n", currentlyAllocated / (double)MebiByte));
		sb.Append(string.Format("Peek Allocated       : {0,6:0.00} MiB\n", peekAllocated / (double)MebiByte));
		sb.Append(string.Format("Collection Count     : {0,6} Counts\n", collectCount));
		sb.Append(string.Format("Collection Frequency : {0,5:0.00} sec\n", collectFrequency));
		sb.Append("-------------------------------------\n");

		return sb.ToString();
	}
}
