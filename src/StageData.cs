/*
 * Keeps a player's stage progress in storage through Util's binary save and load calls, under keys
 * such as "CompleteStageList", "CompleteStageData_{index}" and "EntryList{n}", and mirrors the
 * cleared-stage records in an in-memory dictionary. FirstSettingAfterPlay has to run before the
 * query methods, because IsCompleteStage, GetCompleteStageInfo and GetPerfectClearStage read only
 * that dictionary. CompleteStage updates storage and the dictionary together. GoogleSaveData
 * writes the records out as XML, and GoogleLoadData replaces both the stored and the cached
 * records with those parsed from XML. The auto-properties at the end hold the current run's state,
 * which ResetCurrStageData clears.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class StageData {

    //獲得したステージのスコア日付を保存
    private Dictionary<int, CompleteStageSaveData> m_completeStageList = new Dictionary<int, CompleteStageSaveData>();

    public StageData() {
    }

    /// <summary>
    /// Call once at start, before any query: it seeds missing entry slots, rebuilds the cache from
    /// storage and resets the run state.
    /// </summary>
    public void FirstSettingAfterPlay() {
        //エントリーリスト作る
        for (int i = 0; i < 5; i++) {
            //保存されていなかったら
            if (Util.LoadBinaryFormat(string.Format("EntryList{0}", i)) == null) {
                // A slot that was never saved gets eight zeros, and slots already saved are left
                // as they are, so after this loop slots 0 to 4 all exist.
                int[] arr = new int[8];
                SaveEntryList(i, arr);
            }
        }
        //終了したステージ一のリストを取得
        m_completeStageList.Clear();
        // Reads the stored index list, creating an empty one if it is absent, and loads each
        // record; Dictionary.Add throws if the list holds the same index twice.
        List<int> completeList = LoadCompleteStageList();
        for (int i = 0; i < completeList.Count; i ++) {
            CompleteStageSaveData data = LoadCompleteStageData(completeList[i]);
            m_completeStageList.Add(data._stageIndex, data);
        }
        //全体で使うデータをリセットする
        ResetCurrStageData();
    }

    /// <summary>
    /// Takes the stage indices from storage but the records from the cache, so the output is only
    /// right while the two agree, as CompleteStage keeps them.
    /// </summary>
    public void GoogleSaveData(ref XmlDocument doc, ref XmlNode rootNode){
        XmlElement curEle = doc.CreateElement("Stage");
        List<int> completeList = LoadCompleteStageList();
        for( int i = 0; i < completeList.Count; ++i ){
            CompleteStageSaveData completeData = GetCompleteStageInfo( completeList[i] );
            XmlElement ele = doc.CreateElement("Complete");

            ele.SetAttribute("Index", completeList[i].ToString());
            // bool.ToString writes "True" or "False", which bool.Parse in GoogleLoadData reads
            // back.
            ele.SetAttribute("EnableRandom", completeData._enableRandom.ToString());

            // Each difficulty is written by its enum name, which GoogleLoadData turns back with
            // Enum.Parse; null slots are skipped and so do not appear in the XML.
            for( StageDifficult j = StageDifficult.Normal; (int)j < 5; ++j ){
                StageDifficultSaveData difData = completeData._difficultData[(int)j];

                if( difData == null ){
                    continue;
                }

                XmlElement elePart = doc.CreateElement("Difficult");

                elePart.SetAttribute("Index", j.ToString());

                elePart.SetAttribute("MaxScore", difData._maxScore.ToString());
                elePart.SetAttribute("RecieveClearReward", difData._recieveClearReward.ToString());
                elePart.SetAttribute("ClearNum", difData._clearNum.ToString());

                ele.AppendChild(elePart);
            }

            curEle.AppendChild(ele);
        }

        rootNode.AppendChild(curEle);
    }

    /// <summary>
    /// Replaces all local progress with what the XML holds; the stored data is deleted before the
    /// Stage node is checked, so XML without that node leaves no cleared stages.
    /// </summary>
    public void GoogleLoadData(XmlNode rootNode){
        //現在のリストを削除
        //終了したステージ一のリストを取得
        m_completeStageList.Clear();
        List<int> completeList = LoadCompleteStageList();
        for (int i = 0; i < completeList.Count; i ++) {
            Util.DeleteBinaryFormat(string.Format("CompleteStageData_{0}", completeList[i]));
        }
        Util.DeleteBinaryFormat("CompleteStageList");

        // The list was just deleted, so this call creates and saves a fresh empty list, which then
        // collects the indices parsed below.
        completeList = LoadCompleteStageList();

        XmlNode data = rootNode.SelectSingleNode("Stage");

        if( data == null ){
            return;
        }

        // Each child is one Complete element; a malformed number or bool makes the Parse calls
        // throw, while an unknown attribute is only logged.
        for( int i = 0; i < data.ChildNodes.Count; ++i){
            XmlNode child = data.ChildNodes[i];

            CompleteStageSaveData completeData = new CompleteStageSaveData();

            foreach( XmlAttribute attr in data.ChildNodes[i].Attributes ){
                switch(attr.Name){
                case "Index":
                    completeData._stageIndex = int.Parse(attr.Value);
                    break;

                case "EnableRandom":
                    completeData._enableRandom = bool.Parse(attr.Value);
                    break;
                default:
                    Debug.LogError("No Name!!!");
                    break;
                }
            }

            for( int j = 0; j < child.ChildNodes.Count; ++j ){
                XmlNode childPart = child.ChildNodes[j];

                StageDifficultSaveData difData = new StageDifficultSaveData();

                // A Difficult element with no Index attribute goes into the Normal slot, and a
                // later element with the same Index overwrites an earlier one.
                StageDifficult difIndex = StageDifficult.Normal;

                foreach( XmlAttribute partAttr in childPart.Attributes )
                {
                    switch( partAttr.Name ){
                    case "Index":
                        difIndex = (StageDifficult)System.Enum.Parse(typeof(StageDifficult), partAttr.Value);
                        break;
                    case "MaxScore":
                        difData._maxScore = int.Parse(partAttr.Value);
                        break;
                    case "RecieveClearReward":
                        difData._recieveClearReward = bool.Parse(partAttr.Value);
                        break;
                    case "ClearNum":
                        difData._clearNum = int.Parse(partAttr.Value);
                        break;
                    default:
                        Debug.LogError("No Name!!!");
                        break;
                    }
                }

                // Only the difficulties listed in the XML are assigned here.
                completeData._difficultData[(int)difIndex] = difData;
            }

            // Each stage record is saved as soon as it is parsed, but the index list only after
            // the loop; a repeated stage Index makes the Dictionary.Add two lines down throw.
            SaveCompleteStageData(completeData);
            completeList.Add(completeData._stageIndex);
            m_completeStageList.Add(completeData._stageIndex, completeData);
        }

        SaveCompleteStageList(completeList);
    }

    //===========================================加入データ=================================================
    public void SaveEntryList(int entryIndex, int[] list) {
        Util.SaveBinaryFormat(string.Format("EntryList{0}", entryIndex), list);
    }

    public int[] LoadEntryList() {
        // Reads the slot named by the last saved entry index, or slot 0 if none was saved, and
        // returns null if that slot was never written.
        System.Object oj = Util.LoadBinaryFormat(string.Format("EntryList{0}", LoadLastEntryIndex()));
        if (oj == null) {
            return null;
        }
        return (int[])oj;
    }

    public void SaveLastEntryIndex(int entryIndex) {
        Util.SaveBinaryFormat("LastEntryIndex", entryIndex);
    }

    public int LoadLastEntryIndex() {
        System.Object oj = Util.LoadBinaryFormat("LastEntryIndex");
        //保存されていなかったら
        if (oj == null) {
            return 0;
        }
        return (int)oj;
    }
    //=============================================加入データ終わり==============================================

    //================================================ステージデータ=====================================
    //終了したステージ一覧を保存
    public void SaveCompleteStageList(List<int> list) {
        Util.SaveBinaryFormat("CompleteStageList", list);
    }

    //終了したステージ一覧を取得
    public List<int> LoadCompleteStageList() {
        // When the list is absent it is created and saved at once, so even a read can write to
        // storage.
        System.Object oj = Util.LoadBinaryFormat("CompleteStageList");
        //保存されていなかったら
        if (oj == null) {
            List<int> list = new List<int>();
            SaveCompleteStageList(list);
            return list;
        }
        return (List<int>)oj;
    }

    //ステージデータを保存
    public void SaveCompleteStageData(CompleteStageSaveData saveData) {
        Util.SaveBinaryFormat(string.Format("CompleteStageData_{0}", saveData._stageIndex), saveData);
    }

    //ステージデータを取得
    public CompleteStageSaveData LoadCompleteStageData(int stageIndex) {
        System.Object oj = Util.LoadBinaryFormat(string.Format("CompleteStageData_{0}", stageIndex));
        if (oj == null) {
            return null;
        }
        return (CompleteStageSaveData)oj;
    }

    //ステージをクリアしたか
    public void CompleteStage(string stageIndexName, StageDifficult difficult, int score, int numStar, bool enableRandom) {
        // Util converts the stage name to its index, and then the index overload does the work.
        CompleteStage(Util.ChangeFromStageNameToStageIndex(stageIndexName), difficult, score, numStar, enableRandom);
    }
    /// <summary>
    /// The first clear of a stage creates a record with a fresh entry in every difficulty slot and
    /// appends the index to the stored list; later clears only update the existing record.
    /// </summary>
    public void CompleteStage(int stageIndex, StageDifficult difficult, int score, int numStar, bool enableRandom) {
        CompleteStageSaveData saveData = LoadCompleteStageData(stageIndex);
        //クリアしてなかったら
        if (saveData == null) {
            saveData = new CompleteStageSaveData();

            saveData._stageIndex = stageIndex;
            saveData._enableRandom = enableRandom;

            for( int i = 0; i < saveData._difficultData.Length; ++i ){
                saveData._difficultData[i] = new StageDifficultSaveData();
            }

            //リストにつくる
            List<int> list = LoadCompleteStageList();
            list.Add(stageIndex);
            SaveCompleteStageList(list);
            list = null;
        }

        StageDifficultSaveData difData = saveData._difficultData[(int)difficult];
        // Example: a clear scoring 100 on a slot with _maxScore 120 and _clearNum 2 leaves the
        // score at 120 and raises the count to 3; a score of 150 would replace the 120.
        difData._clearNum ++;

        if (difData._maxScore < score) {
            difData._maxScore = score;
        }
        // The reward flag is only ever set, never cleared; the first clear with three stars sets
        // it.
        if (difData._recieveClearReward == false &&
            numStar == 3) {
            difData._recieveClearReward = true;
        }

        // Writing difData back keeps the update even if StageDifficultSaveData is a value type.
        saveData._difficultData[(int)difficult] = difData;

        SaveCompleteStageData(saveData);

        // The indexer adds a first-time stage and replaces an existing one alike, where Add would
        // throw on an existing key.
        m_completeStageList[stageIndex] = saveData;
    }

    public void CompleteStageAll(string stageIndexName, int score, int numStar, bool enableRandom) {
        // Records one clear with the same score, stars and random flag for each difficulty value
        // from Normal up to 4, so each of those slots' clear counts goes up by one.
        for( int i = (int)StageDifficult.Normal; i < 5; ++i ){
            CompleteStage(Util.ChangeFromStageNameToStageIndex(stageIndexName), (StageDifficult)i, score, numStar, enableRandom);
        }
    }

    public void CompleteStageAll(int stageIndex, int score, int numStar, bool enableRandom) {
        for( int i = (int)StageDifficult.Normal; i < 5; ++i ){
            CompleteStage(stageIndex, (StageDifficult)i, score, numStar, enableRandom);
        }
    }

    //ステージをクリアじたか
    public bool IsCompleteStage(int stageIndex) {
        // Reads only the cache, so it returns false before FirstSettingAfterPlay has run.
        if (m_completeStageList.ContainsKey(stageIndex) == false) {
            //クリアしてなかったら
            return false;
        }

        return true;
    }

    //報酬を受け取っているか
    public bool IsRecieveClearReward(int stageIndex, StageDifficult difficult) {
        CompleteStageSaveData data = GetCompleteStageInfo(stageIndex);
        if( data == null ){
            return false;
        }
        return data._difficultData[(int)difficult]._recieveClearReward;
    }

    //エンドレストレーニング用の機能
    public int GetPerfectClearStage() {
        if (m_completeStageList.Count == 0) {
            return 0;
        }
        //初めにみつけたものを返します
        Dictionary<int, CompleteStageSaveData>.Enumerator itr = m_completeStageList.GetEnumerator();
        while (itr.MoveNext()) {
            //ランダムステージで、最初の難易度の報酬を受け取っている場合
            if (itr.Current.Value._enableRandom == false) {
                continue;
            }
            if (itr.Current.Value._difficultData[0]._recieveClearReward == false) {
                continue;
            }
            return itr.Current.Value._stageIndex;
        }
        // No stage has random enabled with the first difficulty's reward taken.
        return 0;
    }

    /// <summary>
    /// Returns the cached record itself, so other callers see changes made to it, but those changes
    /// are not saved until SaveCompleteStageData is called.
    /// </summary>
    public CompleteStageSaveData GetCompleteStageInfo(int stageIndex) {
        if (m_completeStageList.ContainsKey(stageIndex) == false) {
            //クリアしてなかったら
            return null;
        }

        return m_completeStageList[stageIndex];
    }

    public Dictionary<int, CompleteStageSaveData> GetCompleteStageInfoList() {
        return m_completeStageList;
    }
    //=========================================ステージデータ終わり=================================

    //===========================================カレントステージのデータ=========================
    //カレントのデータをリセットする
    public void ResetCurrStageData() {
        // Clears the per-run fields, setting the two index fields to -1; attackDefenceScore,
        // turnScore and killDeadScore are left as they are.
        score = 0;
        numStar = 0;
        stageScript = null;
        lose = false;
        mystStageArrayIndex = -1;

        // Also resets ChanceManager's dungeon difficulty to Normal, so ChanceManager.Instance has
        // to be available whenever this runs, including from FirstSettingAfterPlay.
        ChanceManager.Instance.SetDungeonDifficult(StageDifficult.Normal);

        endlessTraining = false;
        eventDungeonIndex = -1;
        allSpendActionPoint = false;
        autoBattleSystem = false;
    }
    //=======================================カレントステージのデータ終わり=======================

    //攻撃と防御判定
    public int attackDefenceScore { get; set; }
    //ターン
    public int turnScore { get; set; }
    //殺した数
    public int killDeadScore { get; set; }
    //強さの計算
    public int score { get; set; }
    //スター
    public int numStar { get; set; }

    public StageScript stageScript { get; set; }

    public bool lose { get; set; }

    public int mystStageArrayIndex { get; set; }

    public bool endlessTraining { get; set; }

    public int eventDungeonIndex { get; set; }

    //自動進行と制限よけの取得の為に使用
    public bool autoBattleSystem { get; set; }
    public bool allSpendActionPoint { get; set;  }
}
