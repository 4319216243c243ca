/*
 * Records named numeric stats in memory and saves each best value to fgStorage.statistics as
 * "best%type%sort". Every public call goes through Has or Load, which reads all saved stats on
 * first use. Set folds a new value into best according to SORT and marks a record when best
 * changes. last and isRecord live only in memory and start over on the next Set after GetLast or
 * IsRecord has read them. Reset zeroes every stat in memory and deletes the stored ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/**
 * fgStats
 * Saves stats in storage.
 * 
 * Available types are:
 * TIME
 * INT
 * FLOAT
 * 
 * Available sorts are:
 * ACCUMULATE (Adds to total)
 * MAX (Records the highest score)
 * MIN (Records the lowest score)
 * */
public static class fgStats
{

		public enum TYPE
		{
				TIME,
				FLOAT,
				INT
		}

		public enum SORT
		{
				ACCUMULATE,
				MAX,
				MIN
		}

		private class StatsUnit
		{
				public TYPE type;
				public SORT sort;

				//Min/max value
				public float best;
				//Last added value
				public float last;
		
				//Is the last added value a record?
				public bool isRecord;
				/// <summary>
				/// Set once GetLast or IsRecord has read the stat, so the next Set starts last and
				/// isRecord afresh.
				/// </summary>
				public bool hasViewedLast;

				public string BestToString ()
				{
						return ToString (best, type);
				}
			
				public string LastToString ()
				{
						return ToString (last, type);
				}

				public static string ToString (float value, TYPE pType)
				{
						switch (pType) {
						case TYPE.TIME:
								// For 125 seconds: mins 2 and secs 5, giving "02:05"; minutes are
								// not carried into hours.
								int mins = Mathf.FloorToInt (value / 60);
								int secs = Mathf.FloorToInt (value - mins * 60);

								string str = (mins < 10) ? "0" + mins.ToString () : mins.ToString ();
								str += ":";
								str += (secs < 10) ? "0" + secs.ToString () : secs.ToString ();			
								return str;
						case TYPE.FLOAT:
								return string.Empty + value;
						case TYPE.INT:
								return string.Empty + Mathf.RoundToInt (value);
						}
			
						return string.Empty;
				}

				public void Reset ()
				{
						best = 0;
						last = 0;
						isRecord = false;
				}	
		}



		private static Dictionary<string, StatsUnit> _stats = new Dictionary<string, StatsUnit> ();
		private static bool _hasLoaded = false;

		private static void Load ()
		{
				if (_hasLoaded) {
						return;
				}		

				// Set before the loop because Add calls Has, which calls Load again; the flag
				// stops that recursion.
				_hasLoaded = true;

				foreach(KeyValuePair<string, string> e in fgStorage.statistics.GetAll()){
					string[] parts = e.Value.Split('%');
					float value = float.Parse(parts[0]);
					TYPE type = (TYPE)(int.Parse(parts[1]));
					SORT sort = (SORT)(int.Parse(parts[2]));
					// Saved stats come back without being saved again, with last and isRecord
					// cleared.
					Add(e.Key , type , sort ,value , false);
				}

		}

		private static void Save (string pID)
		{
				if (!Has (pID)) {
						return;
				}

				StatsUnit unit = GetStatsUnit (pID);

				string str = string.Empty;
				// Only best, type and sort are saved; a TIME stat with MAX sort and best 90
				// becomes "90%0%1".
				str += unit.best;
				str += "%";
				str += (int)unit.type;
				str += "%";
				str += (int)unit.sort;

				fgStorage.statistics.Set (pID, str, true);
		}

		private static void Add (string pID, TYPE pType, SORT pSort, float pValue)
		{
				Add (pID, pType, pSort, pValue, true);
		}

		private static void Add (string pID, TYPE pType, SORT pSort, float pValue, bool pSave)
		{
				// An existing stat keeps its type and sort, and later values for them are ignored.
				if (Has (pID)) {
						return;
				}
		
				StatsUnit unit = new StatsUnit ();
				unit.type = pType;
				unit.sort = pSort;
				unit.best = pValue;
				_stats.Add (pID, unit);
								
				if (pSave) {
						Save (pID);
				}
		}

		public static void Set (string pID, float pValue, TYPE pType, SORT pSort)
		{					
				Load ();		
				// Creates the stat at zero if missing; zero counts as no value yet, so a MIN stat
				// takes its first value.
				Add (pID, pType, pSort, 0);
				
				StatsUnit unit = GetStatsUnit (pID);
				
				if (unit.hasViewedLast) {
						unit.last = 0;
						unit.isRecord = false;
						unit.hasViewedLast = false;
				}			
				
				float oldBest = unit.best;

				switch (unit.sort) {
				case SORT.ACCUMULATE:
						// Negative values leave the total alone: best 5 plus 3 gives 8, and 8 plus
						// -2 stays 8.
						unit.best = Mathf.Max (unit.best, unit.best + pValue);
						unit.last = Mathf.Max (unit.last, pValue);
						break;
				case SORT.MAX:
						unit.best = Mathf.Max (unit.best, pValue);
						unit.last = Mathf.Max (unit.last, pValue);
						break;
				case SORT.MIN:
						unit.best = (unit.best == 0) ? pValue : Mathf.Min (unit.best, pValue);
						unit.last = (unit.last == 0) ? pValue : Mathf.Min (unit.last, pValue);
						break;
				}
		
				// isRecord stays true until the stat is viewed or reset, even if later sets do not
				// improve best.
				if (oldBest != unit.best) {
						unit.isRecord = true;
				}

				Save (pID);
		}	

		public static bool Has (string pID)
		{
				Load ();
				return _stats.ContainsKey (pID);
		}		

		private static StatsUnit GetStatsUnit (string pID)
		{
				if (!Has (pID)) {
						return null;
				}

				return _stats [pID];
		}

		public static string GetBest (string pID)
		{
				if (!Has (pID)) {
						return string.Empty;
				}

				StatsUnit unit = GetStatsUnit (pID);
				return unit.BestToString ();
		}
	
		public static string GetLast (string pID)
		{
				if (!Has (pID)) {
						return string.Empty;
				}

				StatsUnit unit = GetStatsUnit (pID);
				unit.hasViewedLast = true;
				return unit.LastToString ();
		}

		public static bool IsRecord (string pID)
		{
				if (!Has (pID)) {
						return false;
				}
		
				StatsUnit unit = GetStatsUnit (pID);
				unit.hasViewedLast = true;
				return unit.isRecord;
		}
	
		public static List<string> GetAll ()
		{
				Load ();
				return new List<string> (_stats.Keys);
		}

		public static void Reset ()
		{			
				// Stats stay registered with zero values, so Has still finds them after Reset.
				foreach (KeyValuePair<string, StatsUnit> stat in _stats) {
						stat.Value.Reset ();
				}
				
				fgStorage.statistics.Delete();
		}
}
