/*
 * Maps the stage XML for XmlSerializer: a VNStageData root holds Chapter, NextChapter and an items
 * list. Each VNItem carries its settings as attributes and its inner text in Value.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlRootAttribute("VNStageData")]
public class VNStageData
{
	public int Chapter;
	[XmlArray("items")]
	public VNItem[] items;
	public int NextChapter;
}

[XmlTypeAttribute("VNItem")]
public class VNItem {
	[XmlAttribute("id")]
	public int id;
	[XmlAttribute("pos")]
	public int pos;
	[XmlAttribute("size")]
	public int size;
	[XmlAttribute("speed")]
	public float speed;
	[XmlAttribute("transition")]
	public string transition;
	[XmlAttribute("variable1")]
	public string variable1;
	[XmlAttribute("name")]
	public string name;
	[XmlAttribute("autonext")]
	public float autonext;
	[XmlTextAttribute]
	public string Value;
}
