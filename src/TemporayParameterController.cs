/*
 * Keeps a dictionary of objects by key, driven by the Temp topics. Set adds or overwrites an
 * entry. Remove ignores keys it doesn't have. Contains replies with a bool on the key's own topic.
 */
using UnityEngine;
using System.Collections.Generic;
using Kuchen;
using GalmeNo.Topic;

public class TemporayParameterController : MonoBehaviour {
	Dictionary<string, object> dict;

	void Awake() {
		dict = new Dictionary<string, object>();

		this.Subscribe(Temp.Set, (string key, System.Object value) => {
			dict[key] = value;
		});

		this.Subscribe(Temp.Remove, (string key) => {
			if (!dict.ContainsKey(key)) {
				return;
			}
			dict.Remove(key);
		});

		this.Subscribe(Temp.Contains, (string key) => {
			this.Publish(Temp.MakeTopicContains(key), dict.ContainsKey(key));
		});

		// A missing key gets no reply at all, so a requester waiting on the result topic hears
		// nothing.
		this.Subscribe(Temp.Request, (string key) => {
			if (!dict.ContainsKey(key)) {
				return;
			}
			this.Publish(Temp.MakeTopicResult(key), dict[key]);
		});
	}
}
