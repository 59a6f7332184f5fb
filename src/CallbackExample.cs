using UnityEngine;

public class CallbackExample : MonoBehaviour {

	/// <summary>
	/// This is an example callback that plays a sound at the colorflipper.
	/// </summary>
	void PlaySound(string volume) {
		Debug.Log("called back");
		// The volume arrives as text with a point as its decimal separator, whatever the culture; a
		// non-numeric string throws before the sound plays.
		this.GetComponent<AudioSource>().volume = float.Parse(volume, System.Globalization.CultureInfo.InvariantCulture);
		this.GetComponent<AudioSource>().Play();
	}
	
	/// <summary>
	/// This is an example callback that changes the object to yellow
	/// </summary>
	void ChangeToYellow() {
		this.GetComponent<Renderer>().material.color = Color.yellow;
	}
}
