using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// Shakes the camera it sits on: each DoShake restarts a short shake that jitters the camera
	/// around where it stood and fades out, then puts it back.
	/// </summary>
	public class CameraShake : MonoBehaviour
	{
		public float shakeTime = 0.2f;
		public float shakeAmount = 0.05f;

		float _leftTime;
		Vector3 _originPos;

		/// <summary>
		/// Called every frame by a shaking source, so a running shake only has its time renewed.
		/// </summary>
		public void DoShake()
		{
			if (_leftTime <= 0)
			{
				_originPos = transform.localPosition;
			}
			_leftTime = shakeTime;
		}

		void LateUpdate()
		{
			if (_leftTime <= 0)
			{
				return;
			}
			_leftTime -= Time.deltaTime;
			if (_leftTime <= 0)
			{
				transform.localPosition = _originPos;
				return;
			}
			float amount = shakeAmount * (_leftTime / shakeTime);
			transform.localPosition = _originPos + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
		}
	}
}
