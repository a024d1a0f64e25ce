/*
 * Defines nested serializable classes matching a user registration response. Result wraps
 * RegistData, which holds a single user record and a list of Complete entries. Every user field is
 * a string, including counts, flags, timestamps and datetimes, so any reader has to parse them
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Networking;

namespace Http
{
	public class RegistUserDataEntity
	{
		[Serializable]
		public class Result
		{
			public RegistUserDataEntity.RegistData result;
		}
		[Serializable]
		public class RegistData
		{
			public RegistUserDataEntity.UserData user;
			public List<RegistUserDataEntity.Complete> complete;
		}
		[Serializable]
		public class UserData
		{
			public string id;
			public string user_key;
			public string uiid;
			public string udid;
			public string idfv;
			public string point;
			public string device_token;
			public string push_status;
			public string platform;
			public string food_id;
			public string user_agent;
			public string ip_address;
			public string login_count;
			public string version;
			public string remark;
			public string food_start_datetime;
			public string food_end_datetime;
			public string lastaccess_datetime;
			public string regist_datetime;
			public string lastup_datetime;
			public string disable;
			public string lastaccess_timestamp;
			public string food_start_timestamp;
			public string food_end_timestamp;

		}

		/// <summary>
		/// Has no fields, so entries in the complete list carry no data, only their count.
		/// </summary>
		[Serializable]
		public class Complete
		{
		}
	}
}
