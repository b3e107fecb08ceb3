/*
 * Scrolls several background layers at different rates by giving each sprite material a "_Params"
 * vector. In that vector, x and y are the layer's local scale and z is its horizontal offset from
 * 0 to 1. Each LateUpdate accumulates camera movement per layer, then moves this object to the
 * camera's x.
 */
using UnityEngine;

public class BackgroundParallaxScroll : MonoBehaviourExtends {
    public string cameraTag = "SubCamera";
    public string[] backgroundNames;
    public float parallaxScale = 0.5f;
    public float parallaxReductionFactor = 3.0f;
    public float smoothing = 8.0f;
    public float tileInterval = 34.134f;
	
	private double adjustInterval = 128;
    private Vector3 previousPosition = Vector3.zero;
    private Vector4[] parameters;
    private Material[] materials;
    private int propertyID;
    private double[] scrollXs;
	private double[] coefficients;
	private Transform runCamera;

    void Start () {
		runCamera = GameObject.FindWithTag(cameraTag).transform;
        previousPosition = transform.position;
		previousPosition.x = runCamera.position.x;
		transform.position = previousPosition;

		int length = backgroundNames.Length;
		parameters = new Vector4[length];
		materials = new Material[length];
		scrollXs = new double[length];
		coefficients = new double[length];

		for(int i = 0; i < length; i++) {
			Transform t = transform.Find(backgroundNames[i]);
			parameters[i].x = t.localScale.x;
			parameters[i].y = t.localScale.y;
			parameters[i].z = 0;
			parameters[i].w = 0;
			materials[i] = t.GetComponent<SpriteRenderer>().material;
			scrollXs[i] = 0;
			// Later layers scroll faster; with the defaults 0.5, 8 and 3, layers 0, 1 and 2 get 4,
			// 16 and 28.
			coefficients[i] = parallaxScale * smoothing * (i * parallaxReductionFactor + 1.0);
		}
		// The wrap point is 128 tiles, about 4369.15 with the default tileInterval. Subtracting it
		// whole tiles at a time keeps the double bounded without changing the offset.
		adjustInterval *= tileInterval;
		propertyID = Shader.PropertyToID("_Params");
	}

    void LateUpdate () {
        double diff = (runCamera.position.x - previousPosition.x) * Time.deltaTime;

		for(int i = 0, limit = scrollXs.Length; i < limit; ++i) {
			scrollXs[i] += diff * coefficients[i];
		    if (scrollXs[i] >= adjustInterval) {
		    	scrollXs[i] -= adjustInterval;
		    }
			// Reduces the scroll to a fraction of one tile, e.g. 51.2 with tile 34.134 gives about
			// 0.5.
			parameters [i].z = Mathf.Repeat((float)scrollXs[i], tileInterval) / tileInterval;
			materials[i].SetVector(propertyID, parameters[i]);
		}

        previousPosition.x = runCamera.position.x;
		transform.position = previousPosition;
    }
}
