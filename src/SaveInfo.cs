/*
 * The header of one save slot, what the save and load screens show: the slot, the map name, the
 * time of saving and a capture picture (none in this build).
 */
using UnityEngine;

public class SaveInfo
{
    public SaveLoadManager.tagSL ShowIndex;
    public string MapName = string.Empty;
    public string SaveTime = string.Empty;
    public Texture2D Capture;
}
