/*
 * Holds four map names as lowercase string constants.
 */
using UnityEngine;

public struct MapNames
{
	public const string Desert = "desert";
	public const string DesertDm = "desertdm";
	public const string Cave = "cave";
	public const string Iceberg = "iceberg";
}
