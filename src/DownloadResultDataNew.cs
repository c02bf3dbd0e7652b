/*
 * One load or download result: item id, success flag, asset (null on failure).
 */
using UnityEngine;

public class DownloadResultDataNew {
	public int id;
	public bool success;
	public GameObject asset;
}
