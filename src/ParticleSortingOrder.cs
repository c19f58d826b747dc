/*
 * Copies sortingOrder onto the renderer of this object's ParticleSystem at start, logging an error
 * and stopping if either component is missing.
 */
using UnityEngine;

public class ParticleSortingOrder : MonoBehaviour {
	public int sortingOrder = 0;
	// Use this for initialization
	void Start () {
		ParticleSystem p;
		p = gameObject.GetComponent<ParticleSystem>();
		if (p == null) {
			Debug.LogError(gameObject.name + " : particleSystem == null");
		    return;
		}

		Renderer r = p.GetComponent<Renderer>();
		if (r == null) {
           	Debug.LogError(gameObject.name + " : renderer == null");
           	return;
       	}
		r.sortingOrder = sortingOrder;
	}
}
