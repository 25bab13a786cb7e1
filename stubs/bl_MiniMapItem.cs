// Stand-in for bl_MiniMapItem, a third-party minimap component: it counts the icons it is asked to
// create and draws no minimap.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
	public int IconCount;

	public void FncCreateIcon ()
	{
		IconCount++;
	}
}
