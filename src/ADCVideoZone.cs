/*
 * Pairs a zone identifier string with its video zone type, both set at construction.
 */
using UnityEngine;

public class ADCVideoZone
{
	public ADCVideoZoneType zoneType;
	public string zoneId = string.Empty;
	
	public ADCVideoZone( string newZoneId, ADCVideoZoneType newVideoZoneType )
	{
		zoneId = newZoneId;
		zoneType = newVideoZoneType;
	}
}
