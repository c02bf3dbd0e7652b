/*
 * Holds an array of ChapterClass components, the chapters this info lists.
 */
using UnityEngine;

public class CareerInfo : MonoBehaviour {
	public ChapterClass[] chapterClass;
}
