/*
 * Has no behaviour: Start and Update are empty.
 */
using UnityEngine;

public class ScrollBarUI : MonoBehaviour
{
	void Start ()
		{
				
		}
	
	void Update ()
		{
		
		}
}
