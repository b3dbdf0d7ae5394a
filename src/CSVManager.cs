/*
 * Holds the game's data tables, read once from the CSV files in the Data folder on first use.
 * Each file has a header line naming its columns; empty lines and lines starting with # are
 * skipped, and list cells separate their values with |.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class CSVManager {

	private static CSVManager m_inst = null;
	public static CSVManager Inst {
		get {
			if (m_inst == null) {
				m_inst = new CSVManager();
				m_inst.Load();
			}
			return m_inst;
		}
	}

	private Dictionary<CSVSystemValue.Key, CSVSystemValue> m_systemValue = new Dictionary<CSVSystemValue.Key, CSVSystemValue>();
	public Dictionary<int, CSVBallInfo> ballInfo = new Dictionary<int, CSVBallInfo>();
	public Dictionary<int, CSVSkillInfo> skillInfo = new Dictionary<int, CSVSkillInfo>();
	public List<CSVAttendInfo> attendInfo = new List<CSVAttendInfo>();
	private List<CSVAILevelInfo> m_aiLevelInfo = new List<CSVAILevelInfo>();
	private List<CSVAIName> m_aiName = new List<CSVAIName>();
	public int stageNumMax;

	private void Load() {
		foreach (Dictionary<string, string> r in Read("SystemValue.csv")) {
			CSVSystemValue row = new CSVSystemValue();
			row.key = (CSVSystemValue.Key)System.Enum.Parse(typeof(CSVSystemValue.Key), r["key"]);
			row.value = ToFloat(r["value"]);
			m_systemValue[row.key] = row;
		}
		stageNumMax = (int)GetSystemValue(CSVSystemValue.Key.StageNumMax);

		foreach (Dictionary<string, string> r in Read("BallInfo.csv")) {
			CSVBallInfo row = new CSVBallInfo();
			row.key = ToInt(r["key"]);
			row.ballSpriteName = r["ballSpriteName"];
			row.size = ToInt(r["size"]);
			row.speed = ToFloat(r["speed"]);
			row.rotation = ToFloat(r["rotation"]);
			ballInfo[row.key] = row;
		}

		foreach (Dictionary<string, string> r in Read("SkillInfo.csv")) {
			CSVSkillInfo row = new CSVSkillInfo();
			row.key = ToInt(r["key"]);
			row.skillType = (int)System.Enum.Parse(typeof(Const.SkillType), r["skillType"]);
			row.grade = ToInt(r["grade"]);
			row.specialType = ToInt(r["specialType"]);
			row.levelMax = ToInt(r["levelMax"]);
			for (int i = 0; i < 3; ++i) {
				row.param[i] = ToInt(r["param" + i]);
				row.paramUp[i] = ToInt(r["paramUp" + i]);
			}
			skillInfo[row.key] = row;
		}

		foreach (Dictionary<string, string> r in Read("AILevelInfo.csv")) {
			CSVAILevelInfo row = new CSVAILevelInfo();
			row.key = ToInt(r["key"]);
			row.eloNumMin = ToInt(r["eloNumMin"]);
			row.eloNumMax = ToInt(r["eloNumMax"]);
			row.addBall = ToInt(r["addBall"]);
			row.selectBallPercent = ToInt(r["selectBallPercent"]);
			row.skillLevel = ToInt(r["skillLevel"]);
			string[] ids = r["skillIds"].Split('|');
			row.skillIds = new int[ids.Length];
			for (int i = 0; i < ids.Length; ++i) row.skillIds[i] = ToInt(ids[i]);
			m_aiLevelInfo.Add(row);
		}

		foreach (Dictionary<string, string> r in Read("AIName.csv")) {
			CSVAIName row = new CSVAIName();
			row.key = ToInt(r["key"]);
			row.nickNameKey = ToInt(r["nickNameKey"]);
			row.countryCode = r["countryCode"];
			m_aiName.Add(row);
		}

		foreach (Dictionary<string, string> r in Read("AttendInfo.csv")) {
			CSVAttendInfo row = new CSVAttendInfo();
			row.key = ToInt(r["key"]);
			row.startDate = ToInt(r["startDate"]);
			row.endDate = ToInt(r["endDate"]);
			attendInfo.Add(row);
		}
	}

	public float GetSystemValue(CSVSystemValue.Key key) {
		CSVSystemValue row;
		if (m_systemValue.TryGetValue(key, out row) == false) {
			Debug.LogError("[CSVManager] Invalid SystemValue : " + key);
			return 0f;
		}
		return row.value;
	}

	public CSVAILevelInfo GetAILevelInfo(CSVAILevelInfo.Key key) {
		for (int i = 0; i < m_aiLevelInfo.Count; ++i) {
			if (m_aiLevelInfo[i].key == (int)key) return m_aiLevelInfo[i];
		}
		Debug.LogError("[CSVManager] Invalid AILevelInfo : " + key);
		return null;
	}

	/// <summary>
	/// The non-tutorial level whose Elo range holds eloNum; below every range the first level,
	/// above every range the last.
	/// </summary>
	public CSVAILevelInfo GetAILevelInfo(int eloNum) {
		CSVAILevelInfo found = null;
		for (int i = 0; i < m_aiLevelInfo.Count; ++i) {
			CSVAILevelInfo row = m_aiLevelInfo[i];
			if (row.key == (int)CSVAILevelInfo.Key.Tutorial01 || row.key == (int)CSVAILevelInfo.Key.Tutorial02) continue;
			if (found == null || eloNum >= row.eloNumMin) found = row;
			if (eloNum <= row.eloNumMax) break;
		}
		return found;
	}

	public CSVAIName[] GetAINameRandom(int count) {
		return PickAIName(m_aiName, count);
	}

	public CSVAIName[] GetAINameRandomChina(int count) {
		return PickAIName(m_aiName.FindAll(n => n.countryCode == "CN"), count);
	}

	// count names in random order, each used once while the list lasts.
	private static CSVAIName[] PickAIName(List<CSVAIName> names, int count) {
		List<CSVAIName> pool = new List<CSVAIName>(names);
		for (int i = pool.Count - 1; i > 0; --i) {
			int j = Random.Range(0, i + 1);
			CSVAIName tmp = pool[i];
			pool[i] = pool[j];
			pool[j] = tmp;
		}
		CSVAIName[] result = new CSVAIName[count];
		for (int i = 0; i < count; ++i) result[i] = pool[i % pool.Count];
		return result;
	}

	private static List<Dictionary<string, string>> Read(string fileName) {
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		string[] header = null;
		foreach (string line in File.ReadAllLines(Path.Combine(Application.dataPath, "Data", fileName))) {
			string text = line.Trim();
			if (text.Length == 0 || text.StartsWith("#")) continue;
			string[] cells = text.Split(',');
			if (header == null) {
				header = cells;
				continue;
			}
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int i = 0; i < header.Length && i < cells.Length; ++i) row[header[i].Trim()] = cells[i].Trim();
			rows.Add(row);
		}
		return rows;
	}

	private static int ToInt(string s) {
		return int.Parse(s, CultureInfo.InvariantCulture);
	}

	private static float ToFloat(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
