/*
 * Plays a scripted dialogue sequence in the talk dialog: talk lines, screen flash effects and
 * background image changes, in the order they appear in the XML. ParseAction turns the child nodes
 * into InfoList entries, and StartAction opens the dialog and shows the first entry through
 * NextList. Each EndTalkDialog or EndChatEffect message advances the sequence through
 * InfoComplete, while background entries advance on their own. After the last entry the dialog
 * closes, and UpdateFrame completes the action once the hide effect ends. Under auto battle or an
 * auto test, the whole sequence is skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// 
/// class : ChatAction
/// 
/// 설명 : 대화 창을 다루기 위한 액션 클래스
/// 
///////////////////////////////////////////////////////////////////////////////////////////////////
public class ChatAction : QuestAction
{
    //////////////////////////////////////////////////////////////
    /// Field
    ///
    int m_currIndex = 0;                                            // 현재 리스트 인덱스
    /// <summary>
    /// This is set once the last entry has been passed. UpdateFrame waits on it before polling the
    /// dialog's hide effect.
    /// </summary>
    bool m_completeChatAction = false;                              // 채팅 창 액션이 완료 되었는지 확인
    /// <summary>
    /// Holds TalkInfo, EffectInfo and plain InfoList entries. They are told apart by _index and
    /// cast back in NextList.
    /// </summary>
    List<InfoList> m_infoList = new List<InfoList>();               // 섞여 있는 list

    //////////////////////////////////////////////////////////////
    /// Constructor
    ///
    public ChatAction() { }
    
    
    //////////////////////////////////////////////////////////////
    /// Public Method
    ///

    // 퀘스트 파싱
    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        foreach (XmlNode mainNode in node.ChildNodes)
        {
            // Declared per node, so only an Effect node can set it. Talk entries take their sound
            // from the chat script instead.
            string soundName = string.Empty;
            switch (mainNode.Name)
            {
                case "Talk" :
                    {
                        string imageName = string.Empty;
                        string name = string.Empty;
                        string explain = string.Empty;
                        foreach (XmlAttribute attr in mainNode.Attributes)
                        {
                            switch (attr.Name)
                            {
                                case "ImageName":
                                    imageName = attr.Value;
                                    break;
                                case "Name":
                                    // The Name attribute is a key looked up through ScriptManager.
                                    // ImageName and Explain are kept as written.
                                    name = ScriptManager.Instance.GetText(attr.Value, false);
                                    break;
                                case "Explain":
                                    explain = attr.Value;
                                    break;
                                default:
                                    Debug.Log(string.Format("Invalid Parse Chat Error! QuestName={0} Name={1}", questBase.questName, attr.Name));
                                    break;
                            }
                        }

                        // The counter is static and shared across parsing, so the script key
                        // depends on how many Talk nodes were parsed before this one. For example,
                        // if the counter held 2, the key is questIndexName followed by "_3".
                        QuestParser.numChat++;
                        QuestChatScript chatScript = ScriptManager.Instance.GetQuestChatScript(string.Format("{0}_{1}", questBase.questIndexName, QuestParser.numChat));
                        AddChat(chatScript, imageName, name, explain);
                        break;
                    }
                case "Effect":
                    {
                        bool whiteIn = false;
                        bool whiteOut = false;
                        bool blackIn = false;
                        bool blackOut = false;
                        float time = 0f;
                        foreach (XmlAttribute attr in mainNode.Attributes)
                        {
                            switch (attr.Name)
                            {
                                case "Index":
                                    // Each Index attribute sets at most one of the four flags. An
                                    // unrecognised value leaves all four false.
                                    switch (attr.Value)
                                    {
                                        case "WhiteIn":
                                            whiteIn = true;
                                            break;
                                        case "WhiteOut":
                                            whiteOut = true;
                                            break;
                                        case "BlackIn":
                                            blackIn = true;
                                            break;
                                        case "BlackOut":
                                            blackOut = true;
                                            break;
                                    }
                                    break;
                                case "Time":
                                    // InvariantCulture makes "0.5" read as half a second whatever
                                    // the device locale is.
                                    time = float.Parse(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
                                    break;
                                case "Sound":
                                    soundName = attr.Value;
                                    break;
                                default:
                                    Debug.Log(string.Format("Invalid Parse Effect Error! {0}", attr.Name));
                                    break;
                            }
                        }
                        AddEffect(time, whiteIn, whiteOut, blackIn, blackOut, soundName);
                        break;
                    }
                case "BackImage":
                    {
                        string imageName = string.Empty;
                        foreach (XmlAttribute attr in mainNode.Attributes)
                        {
                            switch (attr.Name)
                            {
                                case "ImageName":
                                    imageName = attr.Value;
                                    break;
                                default:
                                    Debug.Log(string.Format("Invalid Parse Effect Error! {0}", attr.Name));
                                    break;
                            }
                        }
                        AddBackImage(imageName);
                        break;
                    }
                default:
                    Debug.Log(string.Format("Invalid Action={0} Name={1}", mainNode.Name, questBase.questName));
                    break;
            }
        }
    }

    // 갱신
    public override void UpdateFrame()
    {
        if (false == m_completeChatAction)
            return;

        if (TalkDialog.Instance.IsCompleteHideEffect())
        {
            CompleteAction();
            m_completeChatAction = false;
        }
    }

    // 액션 시작 할 때 처리해야 할 것들
    public override void StartAction()
    {
        // Completing here skips the dialog entirely, so no entry is shown and no sound is played.
        if (BattleScene.Instance && BattleScene.Instance.IsAutoBattle())
        {
            CompleteAction();
        }
        else if (AutoTestManager.Instance)
        {
            CompleteAction();
        }
        else
        {
            TalkDialog.Instance.OpenPanel();
            m_completeChatAction = false;
            // The index is reset on every start, so a restarted action plays again from the first
            // entry.
            m_currIndex = 0;
            NextList();
        }
    }

    // 다음 리스트로 이동
    public void NextList()
    {
        // This expects m_currIndex to be inside the list. InfoComplete checks that bound before it
        // calls back in here.
        InfoList currInfo = m_infoList[m_currIndex];
        if (ChatKindIndex.Chat == currInfo._index)
        {
            TalkDialog.Instance.SetDialogInfo(((TalkInfo)currInfo)._dialogInfo);
        }
        else if (ChatKindIndex.Effect == currInfo._index)
        {
            EffectInfo info = (EffectInfo)currInfo;
            TalkDialog.Instance.SetEffect(info._Time, info._whiteIn, info._whiteOut, info._blackIn, info._blackOut);
        }
        else if (ChatKindIndex.BackImage == currInfo._index)
        {
            // A background change needs no player input, so it advances at once. Recursing through
            // InfoComplete lets a run of background entries pass in one call, and the sound step
            // below is skipped.
            TalkDialog.Instance.SetBackImaage(currInfo._backImage);
            InfoComplete();
            return;
        }

        // Only talk and effect entries reach this point. Any name other than the empty string is
        // played.
        if (string.Empty != currInfo._soundName)
        {
            SoundManager.Instance.PlayActionSound(currInfo._soundName);
        }
    }

    // 채팅 리스트 추가
    public void AddChat(QuestChatScript chatScript, string imageName, string name, string explain)
    {
        TalkInfo info = new TalkInfo();
        info._index = ChatKindIndex.Chat;
        // chatScript must be non-null, because its sound name is read here.
        info._soundName = chatScript._soundName;
        info._dialogInfo = new DialogInfo();
        info._dialogInfo.Reset();
        info._dialogInfo._chatScript = chatScript;
        info._dialogInfo.m_imageName = imageName;
        info._dialogInfo.m_name = name;
        info._dialogInfo.m_explain = explain;
        m_infoList.Add(info);
    }

    // 효과 리스트 추가
    public void AddEffect(float time, bool whiteIn, bool whiteOut, bool blackIn, bool blackOut, string soundName)
    {
        EffectInfo info = new EffectInfo();
        info._index = ChatKindIndex.Effect;
        info._soundName = soundName;
        info._whiteIn = whiteIn;
        info._whiteOut = whiteOut;
        info._blackIn = blackIn;
        info._blackOut = blackOut;
        info._Time = time;
        m_infoList.Add(info);
    }

    // 배경화면 보여주기
    public void AddBackImage(string imageName)
    {
        // A plain InfoList is enough, because a background entry carries only the image name.
        InfoList info = new InfoList();
        info._index = ChatKindIndex.BackImage;
        info._backImage = imageName;

        m_infoList.Add(info);
    }

    public void InfoComplete()
    {
        // The index advances first, then the sequence either finishes or shows the next entry. For
        // example, with 3 entries, finishing index 2 makes it 3, which closes the panel.
        m_currIndex++;

        if (m_currIndex >= m_infoList.Count)
        {
            // Completion is left to UpdateFrame, so the action ends only after the dialog's hide
            // effect.
            m_completeChatAction = true;
            TalkDialog.Instance.ClosePanel();
            return;
        }
        NextList();
    }

    // 채팅 액션인지?
    public override bool IsChatAction()
    {
        return true;
    }

    // 상세 설명 문자열
    public override string GetDetailExplain()
    {
        return string.Format("대화가 끝나기를 기다리고 있습니다.");
    }

    // 액션 완료 메시지
    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        if (ActionEventMessage.EndTalkDialog == msg)
        {
            InfoComplete();
        }
        else if (ActionEventMessage.EndChatEffect == msg)
        {
            InfoComplete();
        }

        if (msg == ActionEventMessage.ChatSkip)
        {
            // Setting the index to Count makes InfoComplete step past the end. For example, 5
            // entries give 6, so the dialog closes at once whatever entry was showing.
            m_currIndex = m_infoList.Count;
            InfoComplete();
        }
    }
    //////////////////////////////////////////////////////////////
    /// Inner Class
    ///

    // 종류 이넘
    public enum ChatKindIndex
    {
        None,
        Chat,           // 일반적인 대화창
        Effect,         // 화이트 창, 블랙창 등등 표시
        BackImage,      // 배경 이미지 변경
        SelectButton,
    }

    // 채팅 리스트가 가지는 정보들의 부모 클래스
    public class InfoList
    {
        /// <summary>
        /// This value picks the cast that NextList applies. _backImage is filled only for BackImage
        /// entries.
        /// </summary>
        public ChatKindIndex _index;//종류 
        public string _soundName;
        public string _backImage;

        public InfoList()
        {
        }

    }

    // 효과
    public class EffectInfo : InfoList
    {
        public bool _whiteIn;
        public bool _blackIn;
        public bool _whiteOut;
        public bool _blackOut;
        public bool _shake; //흔들림
        public float _Time;

        public EffectInfo()
        {
        }
    }

    // 일반 채팅 정보
    public class TalkInfo : InfoList
    {
        /// <summary>
        /// Carries the script, image name, speaker name and text that NextList hands to
        /// TalkDialog.SetDialogInfo.
        /// </summary>
        public DialogInfo _dialogInfo;

        public TalkInfo()
        {
        }
    }
}
