using UnityEngine;

/// <summary>
/// Holds a label reference only; Update is empty, so nothing is written to it here.
/// </summary>
[ExecuteInEditMode]
public class VersionLabel : MonoBehaviour {

	public CustomLabel m_text;
	
	// Update is called once per frame
	public void Update () 
	{
	}
}
