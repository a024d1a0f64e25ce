/*
 * Wrappers for a response whose only field is a string result.
 */
using UnityEngine;

namespace Http
{
	public class TrueOrFalseEntitiy
	{
		[System.Serializable]
		public class Result
		{
			public string result;
		}
	}

	public class TrueOrFalseEntitiy2
	{
		public string result;
	}
}
