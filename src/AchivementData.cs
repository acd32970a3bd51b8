/*
 * Keeps achievement progress, a meeting counter and per-item acquisition totals in named
 * binary-format storage entries, read and written through Util. Each counter is read, changed and
 * written back at once, so the object caches nothing. GoogleSaveData turns the entries into one
 * XML element. GoogleLoadData deletes the local entries and then rebuilds them from that element.
 * FirstSettingAfterPlay seeds the item totals from the inventory once, guarded by a stored flag.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System;

public class AchivementData
{
	public AchivementData()
	{
	}

	/// <summary>
	/// Seeding runs only while the AcquireItemSetting flag is absent; saving the flag afterwards
	/// keeps a later call from adding the inventory counts a second time.
	/// </summary>
	public void FirstSettingAfterPlay()
	{
		if(LoadAcquireItemSetting() == false)
		{
			List<int> invenList = UserInfo.Instance.invenData.LoadInvenList();
			for(int i=0, max=invenList.Count; i<max; ++i)
			{
				InvenSaveData saveData = UserInfo.Instance.invenData.LoadInvenData(invenList[i]);
				AddAcquireItem(saveData.itemIndex,saveData.num);
			}
			
			SaveAcquireItemSetting();
		}
	}

	public void GoogleSaveData(ref XmlDocument doc, ref XmlNode rootNode)
	{
		XmlElement saveDataElement = doc.CreateElement("Achive");

		saveDataElement.SetAttribute("MeetMasu",LoadMeetMasu().ToString());

		// The value written is whether the flag is present, as True or False; GoogleLoadData sets
		// the flag for any value of this attribute.
		saveDataElement.SetAttribute("SettingAcquireItem",LoadAcquireItemSetting().ToString());
		
		for(AchiveIndex index = AchiveIndex.TutorialClear; index < AchiveIndex.Max; index++)
		{
			XmlElement achiveElement = doc.CreateElement("Achivement");
			achiveElement.SetAttribute("Index",index.ToString());
			// Array holds the completion count, -1 for an achievement never saved.
			achiveElement.SetAttribute("Array",LoadCompleteAchivement(index).ToString());
			
			saveDataElement.AppendChild(achiveElement);
		}


		List<int> acquireItemList = LoadAcquireItemList();
		for(int i=0, max=acquireItemList.Count; i<max; ++i)
		{
			XmlElement itemElement = doc.CreateElement("AcquireItem");
			itemElement.SetAttribute("Index",acquireItemList[i].ToString());
			int itemNum = LoadAcquireItem(acquireItemList[i]);
			itemElement.SetAttribute("Num",itemNum.ToString());
			
			saveDataElement.AppendChild(itemElement);
		}


		rootNode.AppendChild(saveDataElement);		
	}
	public void GoogleLoadData(XmlNode rootNode)
	{
		
		// Local entries are cleared before parsing so values come from the XML alone; if the
		// Achive node is missing, the method returns with them cleared. Item counts are deleted
		// for every listed index, so AddAcquireItem below adds each saved Num onto zero.
		for(AchiveIndex index = AchiveIndex.TutorialClear; index < AchiveIndex.Max; index++)
		{
			Util.DeleteBinaryFormat( string.Format( "Achive{0}",index.ToString() ) );		
		}		
		Util.DeleteBinaryFormat( "MeetMasu" );		
		Util.DeleteBinaryFormat("AcquireItemSetting");
		List<int> list = LoadAcquireItemList();
		for(int i=0; i<list.Count; ++i)
		{
			Util.DeleteBinaryFormat( string.Format( "AcquireItem{0}",list[i]) );		
		}

		
		XmlNode saveDataNode = rootNode.SelectSingleNode("Achive");
		
		if(saveDataNode == null)
			return;
		
		foreach(XmlAttribute attr in saveDataNode.Attributes)
		{
			switch(attr.Name)
			{	
			case "MeetMasu":
				
				Util.SaveBinaryFormat("MeetMasu", int.Parse(attr.Value) );
				
				break;
				
			case "SettingAcquireItem":
				SaveAcquireItemSetting();
				break;
				
			default :
				
				Debug.LogError("No Name!!!");
				break;
				
			}
		}// foreach
		
		
		foreach(XmlNode node in saveDataNode.ChildNodes)
		{
			switch(node.Name)
			{
				
			case "Achivement":
				{
					// These are the defaults when an attribute is absent: the key becomes
					// AchiveNone and the stored count -1.
					AchiveIndex index = AchiveIndex.None;
					int array = -1;
					
					foreach(XmlAttribute attr in node.Attributes)
					{
						switch(attr.Name)
						{						
						case "Index":							
							index = (AchiveIndex)Enum.Parse(typeof(AchiveIndex),attr.Value);							
							break;
							
						case "Array":							
							array = int.Parse(attr.Value);							
							break;
							
						default :
							
							Debug.LogError("No Name!!!");
							break;
						}
					}// foreach

					
					Util.SaveBinaryFormat( string.Format("Achive{0}",index.ToString()), array );
					
					break;
				}
				
			case "AcquireItem":
				
				int itemIndex = 0;
				int itemNum  = 0;
				
				foreach(XmlAttribute attr in node.Attributes)
				{
					switch(attr.Name)
					{						
					case "Index":
						
						itemIndex = int.Parse(attr.Value);
						
						break;
						
					case "Num":
						
						itemNum = int.Parse(attr.Value);
						
						break;
						
					default :
						
						Debug.LogError("No Name!!!");
						break;
					}
				}

				AddAcquireItem(itemIndex,itemNum);
				
				break;
			}
		}
	}

	/// <summary>
	/// Adds one to the stored count. An achievement with no entry reads as -1, so its first save
	/// stores 0 and the next stores 1.
	/// </summary>
	public void SaveAchivement(AchiveIndex index)
	{
		int num = LoadCompleteAchivement(index);

		Util.SaveBinaryFormat( string.Format("Achive{0}",index.ToString()), ++num );
	}
	public int LoadCompleteAchivement(AchiveIndex index)
	{
		object obj = Util.LoadBinaryFormat(string.Format("Achive{0}",index.ToString())); 
		
		if( obj == null)
			return -1;
		else
			return (int)obj;
	}



	/// <summary>
	/// A missing entry reads as 0, so the first call stores 1.
	/// </summary>
	public void AddMeetMasu()
	{
		int num = LoadMeetMasu();
		
		Util.SaveBinaryFormat( "MeetMasu", ++num);
	}
	public int LoadMeetMasu()
	{
		object obj = Util.LoadBinaryFormat("MeetMasu");
		
		if( obj == null) {
			return 0;
		}
		else {
			return (int)obj;
		}
	}


	/// <summary>
	/// Registers the index in AcquireItemList once, then adds num to its running total; for
	/// example, a stored 3 plus num 2 saves 5.
	/// </summary>
	public void AddAcquireItem(int itemIndex,int num)
	{
		List<int> itemList = LoadAcquireItemList();
		if(itemList.Contains(itemIndex)==false)
		{
			itemList.Add(itemIndex);
			Util.SaveBinaryFormat( "AcquireItemList", itemList );
		}

		int acquireNum = LoadAcquireItem(itemIndex);
		acquireNum += num;

		Util.SaveBinaryFormat( string.Format("AcquireItem{0}",itemIndex), acquireNum );
	}


	/// <summary>
	/// Creates and stores an empty list on first use, so callers get a list rather than null.
	/// </summary>
	public List<int> LoadAcquireItemList()
	{
		List<int> itemList = (List<int>)Util.LoadBinaryFormat("AcquireItemList");
		if(itemList == null)
		{
			itemList = new List<int>();
			Util.SaveBinaryFormat("AcquireItemList",itemList);
		}

		return itemList;
	}

	public int LoadAcquireItem(int itemIndex)
	{
		object ret = Util.LoadBinaryFormat( string.Format("AcquireItem{0}",itemIndex) );

		if(ret == null)
			return 0;
		else
			return (int)ret;
	}



	public void SaveAcquireItemSetting()
	{
		Util.SaveBinaryFormat("AcquireItemSetting",true);
	}
	/// <summary>
	/// Only the presence of the entry counts; its stored value is not read.
	/// </summary>
	public bool LoadAcquireItemSetting()
	{
		object obj = Util.LoadBinaryFormat("AcquireItemSetting");
		
		if( obj == null) {
			return false;
		}
		else {
			return true;
		}
	}

}
