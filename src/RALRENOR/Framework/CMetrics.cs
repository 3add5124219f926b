/*
 * Keeps named counters, real-number values and flags in three dictionaries that their properties
 * create on first access. Add accumulates into counters or reals, the Set methods overwrite, and
 * the Get methods read with a default of zero or false, logging a message for a missing real or
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

namespace RALRENOR.Framework
{
	public class CMetrics : MonoBehaviour {
		[Inspect]
		Dictionary<string, int> m_CounterMetrics;

		[Inspect]
		Dictionary<string, float> m_RealMetrics;

		[Inspect]
		Dictionary<string, bool> m_FlagMetrics;

		public Dictionary<string, int> counters	{
			get {
				if ( m_CounterMetrics == null ) {
					m_CounterMetrics = new Dictionary<string, int>();
				}
				return m_CounterMetrics;
			}
		}
		public Dictionary<string, float> realNumbers {
			get {
				if ( m_RealMetrics == null ) {
					m_RealMetrics = new Dictionary<string, float>();
				}
				return m_RealMetrics;
			}
		}
		public Dictionary<string, bool> flags {
			get {
				if ( m_FlagMetrics == null ) {
					m_FlagMetrics = new Dictionary<string, bool>();
				}
				return m_FlagMetrics;
			}
		}

		/// <summary>
		/// A missing key starts at delta, so Add("hits", 2) followed by Add("hits", 3) returns 5.
		/// </summary>
		public int Add( string key, int delta ) {
			int value = -1;
			if ( counters.TryGetValue( key, out value ) ) {
				value += delta;
				counters[ key ] = value;
			} else {
				value = delta;
				counters.Add( key, value );
			}
			return value;
		}
		public float Add( string key, float delta ) {
			float value = -1;
			if ( realNumbers.TryGetValue( key, out value ) ) {
				value += delta;
				realNumbers[ key ] = value;
			} else {
				value = delta;
				realNumbers.Add( key, value );
			}
			return value;
		}

		/// <summary>
		/// Returns the previous value, or 0 when the key was new, because a failed TryGetValue
		/// overwrites the -1 with the default.
		/// </summary>
		public int SetCounter (string key, int initVal) {
			int value = -1;
			if ( counters.TryGetValue( key, out value ) ) {
				counters[ key ] = initVal;
			} else {
				counters.Add( key, initVal );
			}
			return value;
		}
		/// <summary>
		/// Same contract as SetCounter: returns the previous value, or 0 for a new key.
		/// </summary>
		public float SetRealNumber (string key, float initVal) {
			float value = -1;
			if ( realNumbers.TryGetValue( key, out value ) ) {
				realNumbers[ key ] = initVal;
			} else {
				realNumbers.Add( key, initVal );
			}
			return value;
		}
		/// <summary>
		/// Returns the previous flag when the key existed, otherwise the new value bFlag.
		/// </summary>
		public bool SetFlag (string key, bool bFlag) {

			bool value = bFlag;
			if ( flags.TryGetValue( key, out value ) ) {
				flags[ key ] = bFlag;
			} else {
				value = bFlag;
				flags.Add( key, value );
			}
			return value;
		}

		/// <summary>
		/// Unlike the other getters, a missing counter returns 0 without logging.
		/// </summary>
		public int GetCounter (string key) {
			int value = 0;
			counters.TryGetValue(key, out value);

			return value;
		}
		public float GetRealNumber (string key) {
			float value = 0;
			if ( !realNumbers.TryGetValue( key, out value ) ) {
					Debug.Log("Key:" + key + " Does NOT exist");
			}
			return value;
		}

		/// <summary>
		/// Checks if flag exists in flags dictionary
		/// </summary>
		/// <param name="key">Key.</param>
		public bool DoesFlagExist(string key)
		{
			// Logs when the key is absent, like GetFlag, so checking first still produces a log
			// line.
			if (flags.ContainsKey(key))
			{
				return true;
			}
			else
			{
				Debug.Log("Key:" + key + " Does NOT exist");
				return false;
			}
		}

		public bool GetFlag (string key) {
			bool value = false;
			if ( !flags.TryGetValue( key, out value ) ) {
				Debug.Log("Key:" + key + " Does NOT exist");
			}

			return value;
		}

		void Update () {

		}
	}
}
