/*
 * Applies Order as the particle renderer's sorting order at start.
 */
using UnityEngine;

public class ParticleShow : MonoBehaviour {
	public int Order;
	ParticleSystem ps;
	void Start(){
		ps = GetComponent<ParticleSystem> ();
		ps.GetComponent<Renderer> ().sortingOrder = Order;
	}

}
