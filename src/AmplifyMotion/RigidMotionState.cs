/*
 * Tracks one rigid mesh object as seen by one camera: each step builds the object's current
 * model-to-clip matrix and keeps the previous step's matrix as history, and each render draws the
 * mesh with the motion vector material so the shader can compare the two. StepCommand must run
 * before CameraCommand in a frame, because it sets m_moved and both matrices that rendering reads.
 * Initialization is lazy: the first StepCommand only initializes and returns.
 */
using UnityEngine;

namespace AmplifyMotion
{
	internal class RigidMotionState : MotionState
	{
		public MeshRenderer m_meshRenderer;

		public Matrix4x4 m_modelToPrevClip;
		public Matrix4x4 m_modelToClip;
		public Vector3 m_prevPosition;
		public Quaternion m_prevRotation;
		public Vector3 m_prevLossyScale;
		private Mesh m_sharedMesh;
		private Material[] m_materials;
		/// <summary>
		/// True when the material's RenderType tag is "TransparentCutout"; such materials are drawn
		/// with pass 1, with their texture and _Cutoff copied over.
		/// </summary>
		private bool[] m_isMaterialOpaque;
		public bool m_moved;
		private bool m_wasVisible;

		public RigidMotionState( AmplifyMotionCamera owner, AmplifyMotionObjectBase obj )
			: base( owner, obj )
		{
			m_meshRenderer = m_obj.GetComponent<MeshRenderer>();
		}

		internal override void Initialize()
		{
			MeshFilter meshFilter = m_obj.GetComponent<MeshFilter>();
			// On failure m_error is set and base.Initialize is skipped, so m_initialized stays
			// false and every later StepCommand retries and logs again.
			if( meshFilter == null || meshFilter.sharedMesh == null )
			{
				Debug.LogError( "[AmplifyMotion] Invalid MeshFilter/Mesh in object " + m_obj.name );
				m_error = true;
				return;
			}

			base.Initialize();

			m_sharedMesh = meshFilter.sharedMesh;

			m_materials = m_meshRenderer.sharedMaterials;
			m_isMaterialOpaque = new bool[ m_materials.Length ];

			for( int m = 0; m < m_materials.Length; m ++ )
			{
				m_isMaterialOpaque[ m ] = m_materials[ m ].GetTag( "RenderType", false ) == "TransparentCutout";
			}

			m_wasVisible = false;
		}

		bool CheckVectorChanged( Vector3 a, Vector3 b )
		{
			// Exact comparison with no tolerance: any nonzero difference counts as movement.
			return ( a - b ).sqrMagnitude > 0f;
		}

		bool CheckQuaternionChanged( Quaternion a, Quaternion b )
		{
			Vector4 v = new Vector4( a.x - b.x,
							  a.y - b.y,
							  a.z - b.z,
							  a.w - b.w );
			return v.sqrMagnitude > 0f;
		}

		internal override void StepCommand( bool resetAccumTime )
		{
			if( !m_initialized )
			{
				Initialize();
				return;
			}
			if( !resetAccumTime && m_wasVisible )
			{
				// previous pass is now history
				m_modelToPrevClip = m_modelToClip;
			}
			Transform trans = m_obj.transform;

			// assume movement unless it can be checked below
			m_moved = true;
			if( !m_owner.Overlay )
			{
				Vector3 newPos = trans.position;
				Quaternion newRot = trans.rotation;
				Vector3 newScale = trans.lossyScale;

				// check if the object is still moving
				m_moved = resetAccumTime ||
					CheckVectorChanged( newPos, m_prevPosition ) ||
					CheckQuaternionChanged( newRot, m_prevRotation ) ||
					CheckVectorChanged( newScale, m_prevLossyScale );

				if( m_moved )
				{
					m_prevPosition = newPos;
					m_prevRotation = newRot;
					m_prevLossyScale = newScale;
				}
			}
			m_modelToClip = Owner.m_viewProj * trans.localToWorldMatrix;
			// After a reset, or a step in which the object was not visible, history equals the
			// current matrix, so the object draws with zero motion instead of jumping across
			// untracked frames.
			if( resetAccumTime || !m_wasVisible )
			{
				m_modelToPrevClip = m_modelToClip;
			}

			m_wasVisible = m_meshRenderer.isVisible;
		}

		internal override void CameraCommand( Camera cmdCamera, float scale )
		{
			if( m_initialized )
			{
				if( !m_error )
				{
					// only visible objects are rendered
					if( m_meshRenderer.isVisible )
					{
						var layerBit = 1<<m_obj.gameObject.layer;
						bool isObjMovingOnLayer = ( Owner.Instance.CullingMask & layerBit ) != 0;
						// Objects on layers outside the effect's culling mask are always drawn,
						// with id 255 (255 × 1/255 = 1.0) and motion scale 0. Objects inside it
						// are drawn only while moving, with their own id.
						if( ( isObjMovingOnLayer == false ) || ( isObjMovingOnLayer == true && m_moved ) )
						{
							// object id is packed as a normalized byte value
							int fallBackID = ( isObjMovingOnLayer == true ) ? Owner.Instance.GetObjectId( m_obj.gameObject ) : 255;
							Shader.SetGlobalMatrix( "_EFLOW_MATRIX_PREV_MVP", m_modelToPrevClip );
							Shader.SetGlobalFloat( "_EFLOW_OBJECT_ID", (float)fallBackID * 0.003921569f );
							Shader.SetGlobalFloat( "_EFLOW_MOTION_SCALE", isObjMovingOnLayer == true ? scale : 0.0f );

							for( int m = 0; m < m_materials.Length; m++ )
							{
								Material mat = m_materials[ m ];
								bool opaquePass = m_isMaterialOpaque[ m ];

								int pass = opaquePass ? 1 : 0;

								// Pass to blend cutout mask
								if( opaquePass )
								{
									Owner.Instance.MotionVectorMaterial.mainTexture = mat.mainTexture;
									Owner.Instance.MotionVectorMaterial.SetFloat( "_Cutoff", mat.GetFloat( "_Cutoff" ) );
								}

								// Properties are set before SetPass so the chosen pass picks them
								// up; submesh index m is paired with material index m.
								if( Owner.Instance.MotionVectorMaterial.SetPass( pass ) )
								{
									Graphics.DrawMeshNow( m_sharedMesh, m_obj.transform.localToWorldMatrix, m );
								}
							}
						}
					}
				}
			}
		}
	}
}
