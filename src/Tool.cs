using System.Data;
using UnityEngine;

/// <summary>
/// Shared helpers: the master database, the value ceiling and the header's texts.
/// </summary>
public static class Tool
{
	public static SqliteDatabase mainDB;
	public static long max=999999999999999999;

	public static void SetCommonParams()
	{
		if(mainDB==null) {
			mainDB=new SqliteDatabase("master.sql");
		}
	}

	public static string GetLongToDispString(long v)
	{
		return string.Format("{0:#,0}",v);
	}

	/// <summary>
	/// Empty for an id with no row, such as 0 before any boss is defeated.
	/// </summary>
	public static string GetRankName(int rank_id)
	{
		DataTable dt=mainDB.ExecuteQuery("SELECT * FROM rank WHERE rank_id = @0",rank_id);
		foreach(DataRow dr in dt.Rows) {
			if(Application.systemLanguage==SystemLanguage.Japanese) {
				return (string)dr["name"];
			}
			return (string)dr["name_en"];
		}
		return string.Empty;
	}
}
