/*
 * Dents a car on hard impacts and can spring it back. Start records the rest shape of each visual
 * mesh, collider mesh and node. OnCollisionEnter pushes vertices and nodes near each non-wheel
 * contact, capped at maxDeform from rest, and rebuilds the collider meshes. Update, with
 * autoBounce or a DoBounce request, eases them back until all are within bounceBackSleepCap, then
 * snaps nodes home, resets colliders and sleeps. The rest arrays pair with the public lists by
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarDamage : MonoBehaviour 
{
	private class VertexData
	{
		/// <summary>
		/// Rest-shape vertices, indexed the same as the mesh they came from.
		/// </summary>
		public Vector3[] permaVerts;
		/// <summary>
		/// The collider's own mesh at rest; the meshes built here in its place are destroyed when
		/// replaced, this one never.
		/// </summary>
		public Mesh restMesh;
	}

	public bool autoBounce;

	public List<MeshFilter> DeformMeshes;
	public List<Transform> DeformNodes;
	public List<MeshCollider> DeformColliders;

	private VertexData[] m_meshData;
	private VertexData[] m_colliderData;

	private Vector3[] m_permaNodes;
	private Vector3[] m_permaNodeAngles;

	/// <summary>
	/// Per-collision flags, so a node hit by several contacts moves only once.
	/// </summary>
	private bool[] m_nodeModified;
	private bool m_doBounce;
	
	public float minForce = 1.0f;
	public float multiplier = 0.1f;

	public float deformRadius = 1.0f;
	public float deformNoise = 0.1f;

	public float deformNodeRadius = 0.5f;
	public float maxDeform = 0.5f;
	public float maxNodeRotationStep = 10.0f;
	public float maxNodeRotation = 14.0f;

	public float bounceBackSpeed = 2.0f;
	public float bounceBackSleepCap = 0.002f;

	public bool doRecalculateNormals = true;
	public bool doRecalculateBounds = true;

	private bool m_sleep = true;

	// Use this for initialization
	void Start () 
	{
		lateStart();
	}

	/// <summary>
	/// Calling this again takes the current shape as the new rest shape, and every rest array is
	/// reallocated from the list counts.
	/// </summary>
	public void lateStart(bool doubleDecker = false)
	{
		m_meshData = new VertexData[DeformMeshes.Count];
		for(int i = 0; i < DeformMeshes.Count; i++)
		{
			m_meshData[i] = new VertexData();
			m_meshData[i].permaVerts = DeformMeshes[i].mesh.vertices;
		}
		
		m_colliderData = new VertexData[DeformColliders.Count];
		for(int i = 0; i < DeformColliders.Count; i++)
		{
			m_colliderData[i] = new VertexData();
			m_colliderData[i].permaVerts = DeformColliders[i].sharedMesh.vertices;
			m_colliderData[i].restMesh = DeformColliders[i].sharedMesh;
		}


		m_permaNodes = new Vector3[DeformNodes.Count];
		m_permaNodeAngles = new Vector3[DeformNodes.Count];
		m_nodeModified = new bool[DeformNodes.Count];
		for(int i = 0; i < DeformNodes.Count; i++)
		{
			m_permaNodes[i] = DeformNodes[i].localPosition;
            // Angles are stored in -180..180 so later differences take the short way round.
            m_permaNodeAngles[i] = AnglesToVector(DeformNodes[i].localEulerAngles);
		}
	}
	
	private void DeformMesh(Mesh mesh, Vector3[] originalMesh, Transform localTransform, ContactPoint[] contactPoints, Vector3 contactForce)
	{
		Vector3[] vertices = mesh.vertices;

		foreach(ContactPoint contactPoint in contactPoints)
        {
            // Contacts on wheel colliders never dent the body.
            if (contactPoint.thisCollider.GetType() == typeof(WheelCollider))
                continue;
            
			Vector3 contactPointLocal = localTransform.InverseTransformPoint(contactPoint.point);

			for(int i = 0; i < vertices.Length; i++)
			{
				float distance = (contactPointLocal - vertices[i]).magnitude;
				if(distance < deformRadius)
				{
					// Linear falloff: with deformRadius 1, a vertex 0.25 away moves by 0.75 of
					// contactForce, while one at the edge barely moves; noise is added on top.
					vertices[i] += contactForce * (deformRadius - distance) / (deformRadius)
									+ Random.onUnitSphere * deformNoise;
					Vector3 deformAmount = vertices[i] - originalMesh[i];
					// The cap is measured from the rest shape, so repeated hits can't push a
					// vertex more than maxDeform (0.5 by default) from where it started.
					if(deformAmount.magnitude > maxDeform)
						vertices[i] = originalMesh[i] + (deformAmount.normalized * maxDeform);
				}
			}
		}
		
		mesh.vertices = vertices;
		if(doRecalculateNormals)
			mesh.RecalculateNormals();
        if (doRecalculateBounds)
		    mesh.RecalculateBounds();
	}
	
	private bool DeformNode(Transform T, Vector3 originalLocalPos, Vector3 originalLocalRot, Vector3 contactPoint, Vector3 contactVector)
	{
		bool modified = false;
        
		Vector3 point = transform.InverseTransformPoint(T.position);
		float distance = (contactPoint - point).magnitude;
        float deformPower = 0;
		if(distance < deformRadius)
		{
			deformPower = (deformRadius - distance) / deformRadius;
			T.localPosition += contactVector * deformPower
							+ Random.onUnitSphere * deformNoise;
			Vector3 deformAmount = T.localPosition - originalLocalPos;
			if(deformAmount.magnitude > maxDeform)
				T.localPosition = originalLocalPos + (deformAmount.normalized * maxDeform);

			modified = true;
		}
		
		if(distance < deformNodeRadius)
		{
			Vector3 currentRotation = AnglesToVector(T.localEulerAngles);
			Vector3 maxNodeVariation = new Vector3(maxNodeRotation, maxNodeRotation, maxNodeRotation);
			Vector3 nodeMax = originalLocalRot + maxNodeVariation;
			Vector3 nodeMin = originalLocalRot - maxNodeVariation;
			// deformPower is set only inside deformRadius, so if deformNodeRadius is larger, the
			// outer band reports a change but turns by zero.
			currentRotation += (deformPower * Random.onUnitSphere * maxNodeRotationStep);
			// The clamp window is centred on the rest angles, so hits add up to at most
			// maxNodeRotation from rest.
			T.localEulerAngles = new Vector3(Mathf.Clamp(currentRotation.x, nodeMin.x, nodeMax.x),
												Mathf.Clamp(currentRotation.y, nodeMin.y, nodeMax.y),
												Mathf.Clamp(currentRotation.z, nodeMin.z, nodeMax.z));


			modified = true;
		}

		return modified;
	}
	
	private bool BounceMesh(Mesh mesh, Vector3[] originalMesh, float bounceDelta)
	{
		bool sleep = true;
		
		Vector3[] vertices = mesh.vertices;
		for(int i = 0; i < vertices.Length; i++)
		{
			// Each call closes bounceDelta of the gap, so the return is exponential: at 60 fps
			// with bounceBackSpeed 2, about 3.3% per frame.
			Vector3 invertForce = originalMesh[i] - vertices[i];
			vertices[i] += invertForce * bounceDelta;
			
			// Sleep is judged on the gap before this step, and every vertex must be under
			// bounceBackSleepCap.
			if(invertForce.magnitude >= bounceBackSleepCap)
				sleep = false;
		}
		
		mesh.vertices = vertices;
		mesh.RecalculateNormals();		
		mesh.RecalculateBounds();
		
		return sleep;
	}
	
	private bool BounceNode(Transform T, Vector3 originalLocalPos, Vector3 originalLocalAngles, float bounceDelta)
	{
		Vector3 invertForce = originalLocalPos - T.localPosition;
		T.localPosition += invertForce * bounceDelta;
		Vector3 currentLocalEulerAngles = AnglesToVector(T.localEulerAngles);
		Vector3 invertForceRotation = originalLocalAngles - currentLocalEulerAngles;
		currentLocalEulerAngles += invertForceRotation * bounceDelta;
		T.localEulerAngles = currentLocalEulerAngles;
		
		
		return ( invertForce.magnitude < bounceBackSleepCap ) && ( invertForceRotation.magnitude < bounceBackSleepCap + bounceBackSleepCap );
	}
	
	private void RestoreNode(Transform T, Vector3 originalLocalPos, Vector3 originalLocalAngles)
	{
		T.localPosition = originalLocalPos;
		T.localEulerAngles = originalLocalAngles;
	}
	
	private Vector3 AnglesToVector(Vector3 Angles)
	{
		// Euler angles come back in 0..360. 350 becomes -10, so the difference to a rest angle of
		// 0 is 10 degrees, not 350.
		if(Angles.x > 180)
			Angles.x = -360 + Angles.x;
		if(Angles.y > 180)
			Angles.y = -360 + Angles.y;
		if(Angles.z > 180)
			Angles.z = -360 + Angles.z;

		return Angles;
	}
	
	private void RestoreColliders()
	{
		if(DeformColliders.Count > 0)
		{
			// The centre of mass read before swapping meshes is written back afterwards.
			Vector3 oldCOM = rigidbody.centerOfMass;
			for(int i = 0; i < DeformColliders.Count; i++)
			{
				Mesh newMesh = new Mesh();
				newMesh.vertices = m_colliderData[i].permaVerts;
				newMesh.triangles = DeformColliders[i].sharedMesh.triangles;
				newMesh.RecalculateNormals();
				newMesh.RecalculateBounds();
				if(DeformColliders[i].sharedMesh != m_colliderData[i].restMesh)
					Destroy(DeformColliders[i].sharedMesh);
				DeformColliders[i].sharedMesh = newMesh;
			}
			rigidbody.centerOfMass = oldCOM;
		}
	}
	
	void OnCollisionEnter (Collision collision) 
	{
		if(collision.relativeVelocity.magnitude >= minForce)
		{
			m_sleep = false;
			// Relative velocity in car space times multiplier times 0.1: 20 units per second with
			// multiplier 0.1 gives a push of 0.2.
			Vector3 contactVector = transform.InverseTransformDirection(collision.relativeVelocity) * multiplier * 0.1f; 

			for(int i = 0; i < DeformMeshes.Count; i++)
				DeformMesh(DeformMeshes[i].mesh, m_meshData[i].permaVerts, DeformMeshes[i].transform, collision.contacts, contactVector);
			
			if(DeformColliders.Count > 0)
			{
				Vector3 oldCOM = rigidbody.centerOfMass;
				for(int i = 0; i < DeformColliders.Count; i++)
				{
					// A fresh mesh is built from the collider's current shape, so dents pile up
					// across hits until RestoreColliders runs.
					Mesh collisionMesh = new Mesh();
					collisionMesh.vertices = DeformColliders[i].sharedMesh.vertices;
					collisionMesh.triangles = DeformColliders[i].sharedMesh.triangles;
					DeformMesh(collisionMesh, m_colliderData[i].permaVerts, DeformColliders[i].transform, collision.contacts, contactVector);
					if(DeformColliders[i].sharedMesh != m_colliderData[i].restMesh)
						Destroy(DeformColliders[i].sharedMesh);
					DeformColliders[i].sharedMesh = collisionMesh;
				}
				rigidbody.centerOfMass = oldCOM;
			}
			
			for(int i = 0; i < DeformNodes.Count; i++)
				m_nodeModified[i] = false;
			for(int i = 0; i < collision.contacts.Length; i++)
			{
				if( collision.contacts[i].thisCollider.GetType() == typeof(WheelCollider) )
					continue;
                Vector3 contactPointLocal = transform.InverseTransformPoint(collision.contacts[i].point);

				for(int j = 0; j < DeformNodes.Count; j++)
				{
					if(!m_nodeModified[j])
						m_nodeModified[j] = DeformNode(DeformNodes[j], m_permaNodes[j], m_permaNodeAngles[j], contactPointLocal, contactVector);
				}
			}
		}
	}

	void DoBounce()
	{
		// Asks Update to spring back even with autoBounce off; the request clears once everything
		// settles.
		m_doBounce = true;
		m_sleep = false;
	}
	void Update()
	{
		if(!m_sleep && ( autoBounce || m_doBounce ))
		{
			// A bounceBackSpeed of zero or less stops all spring-back and leaves the car awake and
			// dented.
			if(bounceBackSpeed > 0)
			{
				float intensity = Time.deltaTime * bounceBackSpeed;

				m_sleep = true;
				for(int i = 0; i < DeformMeshes.Count; i++)
				{
					if(!BounceMesh(DeformMeshes[i].mesh, m_meshData[i].permaVerts, intensity))
						m_sleep = false;
				}
				
				for(int i = 0; i < DeformNodes.Count; i++)
				{
					if(!BounceNode(DeformNodes[i], m_permaNodes[i], m_permaNodeAngles[i], intensity))
						m_sleep = false;
				}

				if(m_sleep)
				{
					m_doBounce = false;
					// Nodes snap exactly to rest, while visual meshes keep whatever offset under
					// the cap remains.
					for(int i = 0; i < DeformNodes.Count; i++)
						RestoreNode(DeformNodes[i], m_permaNodes[i], m_permaNodeAngles[i]);

					// Collider meshes are not eased back and return only here.
					RestoreColliders();
				}
			}
		}
	}

}
