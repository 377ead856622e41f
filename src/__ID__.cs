using UnityEngine;

public class 高级ID说明 : MonoBehaviour {

	// Use this for initialization
	void Start () {



	}
	// Update is called once per frame
	void Update () {

	}

}
