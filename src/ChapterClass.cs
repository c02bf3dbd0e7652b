/*
 * Two text fields for a chapter: its name and its description.
 */
using UnityEngine;

public class ChapterClass : MonoBehaviour {
	public string chapter_name;
	public string description;
}
