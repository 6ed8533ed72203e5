/*
 * A hand marker sweeps back and forth along local x between -XOffset and +XOffset. Its speed is
 * random and is picked again at each edge. The whole bar also copies the position of the transform
 * given to SetParam. GetValue freezes the marker and scores where it stopped: 1 at the centre and
 * 0 at either edge.
 */
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NORDEREN
{
	public class AccumulateBar:MonoBehaviour
	{
		public Transform HandsTrans;
		public float XOffset = 2.2f;
		public float MinSpeed = 0.5f;
		public float MaxSpeed = 1;
		
		private bool _stopMove;
		private float _curSpeed;
		
		private Transform _followTrans;
		
		void OnEnable ()
		{
			_stopMove = false;
			Vector3 localPos = HandsTrans.localPosition;
			localPos.x = -XOffset;
			HandsTrans.localPosition = localPos;
			// Each run starts at the left edge, moving right at a speed between MinSpeed and
			// MaxSpeed.
			_curSpeed = UnityEngine.Random.Range(MinSpeed,MaxSpeed);
			
		}
		
		void Update()
		{
			UpdateHands ();
			UpdatePosition ();
		}
		
		
		void UpdateHands()
		{
			if (_stopMove)
			{
				return;
			}
			
			// Reaching either edge snaps the marker back onto it and reverses its direction with a
			// fresh random speed.
			if (HandsTrans.localPosition.x <= -XOffset)
			{
				Vector3 localPos = HandsTrans.localPosition;
				localPos.x = -XOffset;
				HandsTrans.localPosition = localPos;
				_curSpeed = UnityEngine.Random.Range(MinSpeed,MaxSpeed);
			}
			else if (HandsTrans.localPosition.x >= XOffset)
			{
				Vector3 localPos = HandsTrans.localPosition;
				localPos.x = XOffset;
				HandsTrans.localPosition = localPos;
				_curSpeed = -UnityEngine.Random.Range(MinSpeed,MaxSpeed);
			}
			if (_stopMove)
			{
				return;
			}
			
			{
				Vector3 localPos = HandsTrans.localPosition;
				localPos.x += _curSpeed * Time.deltaTime;
				HandsTrans.localPosition = localPos;
			}
		}
		
		void UpdatePosition()
		{
			if(_followTrans == null)
			{
				return;
			}
			transform.position = _followTrans.position;
		}
		
		public void SetParam(Transform follow)
		{
			_followTrans = follow;
		}
		
		public float GetValue()
		{
			_stopMove = true;
			// Example with XOffset 2.2: x of 1.1 or -1.1 gives (2.2-1.1)/2.2 = 0.5. The marker
			// stays frozen until OnEnable runs again.
			return (XOffset-Mathf.Abs(HandsTrans.localPosition.x))/XOffset;
		}
	}
}
