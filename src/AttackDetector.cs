using UnityEngine;

public class AttackDetector : MonoBehaviour
{
    /// <summary>
    /// Unity constructs components itself; keep this free of Unity API calls.
    /// </summary>
    public AttackDetector()
    {
        
    }
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
