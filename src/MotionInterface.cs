/*
 * Drives a scripted fall-and-slide motion of the transform, started by SetFall and advanced every
 * frame by DeadMotion from Update. A fall accelerates down under GravityY while rotating. It
 * bounces back up a set number of times, with its time scaled by SpeedResidue, and then becomes a
 * horizontal glide that slows under FirctionX until it stops. Ground distance comes from a
 * downward raycast, and callbacks fire when the fall and the glide end. ResetPosAndRot returns the
 * transform to the pose captured in Awake.
 */
using UnityEngine;
using UnityEngine.Events;
namespace NORDEREN
{
	public class MotionInterface : MonoBehaviour
	{
	    public float SpeedX1=2;
	    public float SpeedX2=4;
	    public float FirctionX = 2;
	    public float GravityY = 2;
	    [Range(0,1)]
	    public float SpeedResidue = 0.6f;
	    
		protected bool _isFall;
		protected bool _isGlide;
		
		protected int _fallCount;
		protected float _currentTime;
		
		protected float _dirY;

		protected float _originHeight;
		protected float _originTime;

		protected float _totalFallTime;
		protected Vector3 _lastOffset;

		protected Vector3 _originAngle;
		
		protected Vector3 _initLocalPos;
		protected Vector3 _initLocalEuler;

	    protected UnityAction _onFallEnd;
	    protected UnityAction _onGlideEnd;

	    /// <summary>
	    /// vFallCount counts ground contacts. The fall ends when the decremented count reaches
	    /// zero, so a count below 1 never ends it. Null callbacks leave earlier ones in place.
	    /// </summary>
	    public virtual bool SetFall(int vFallCount, UnityAction vFallCallBack=null,UnityAction vGlideCallBack=null)
	    {
		    FreshVariables();
		    
		    _fallCount = vFallCount;
		    if(vFallCallBack!=null){_onFallEnd=vFallCallBack;}
		    if(vGlideCallBack!=null){_onGlideEnd=vGlideCallBack;}
		    
		    _dirY = -1;
		    _originHeight = GetDistanceToGround();
		    
		        
		    // When already on the ground, or when no ground is found within 40 units (which reads
		    // as 0), the fall is skipped: the transform turns 90° about z and glides at once.
		    if (_originHeight <= 0.05f)
		    {
			    transform.localEulerAngles +=new Vector3(0,0,90);
			    _isGlide = true;
		    }
		    else
		    {
			    _isFall = true;
		    }

		    return true;
	    }
	    
	    private void FreshVariables()
	    {
		    _originAngle = transform.localEulerAngles;
		    _lastOffset = Vector3.zero;
		    _currentTime = 0;
		    _originTime = 0;
		    _totalFallTime = 0;
		    _isFall = false;
		    _isGlide = false;
	    }
	    
	    public virtual void ResetPosAndRot()
	    {
		    transform.localPosition = _initLocalPos;
		    transform.localEulerAngles = _initLocalEuler;
	    }
	    
		protected virtual void DeadMotion()
		{
			var _offset = Vector3.zero;
			if (_isFall)
			{
				var angleRot = Vector3.zero;
				if (_dirY < 0)
				{
					// Distance covered this frame, from s = ½·g·t². With GravityY 2 and a 0.1 s
					// frame from rest, 0.5·2·(0.01 − 0) = 0.01 units.
					var _displace = 0.5f * GravityY
					               * (Mathf.Pow(_currentTime+Time.deltaTime, 2) - Mathf.Pow(_currentTime, 2));
					_offset.y -= _displace;

					var _currentHeight = GetDistanceToGround();
					// Rotation moves from _originAngle.z toward 150° less as the height drops from
					// _originHeight to zero.
					angleRot.z = Mathf.Lerp(_originAngle.z, _originAngle.z-150,
						1- _currentHeight / _originHeight);

					_currentTime += Time.deltaTime;
					if (_currentHeight <= 0.05f)
					{
						if (--_fallCount==0)
						{
							_currentTime = 0;
							_isFall = false;
							_isGlide = true;
							if (_onFallEnd != null)
							{
								_onFallEnd();
								_onFallEnd = null;
							}
							return;
						}
						
						
						
						// On a bounce, the next arc starts 150° further on, and the time is scaled
						// down so the rise starts slower. The rise then counts that time back to
						// zero.
						_originAngle.z -= 150;
						_currentTime *= SpeedResidue;
						_originTime = _currentTime;

						_dirY = 1;
					}
				}
				else if(_dirY > 0)
				{
					// Rising reuses the falling formula while _currentTime shrinks, so each frame
					// moves less, mirroring the descent.
					var _displace = 0.5f * GravityY
					                * (Mathf.Pow(_currentTime+Time.deltaTime, 2) - Mathf.Pow(_currentTime, 2));
					_offset.y += _displace;
					var _currentHeight = GetDistanceToGround();
					angleRot.z = Mathf.Lerp(_originAngle.z, _originAngle.z-150,
						1- _currentTime / _originTime);
					
					_currentTime -= Time.deltaTime;
					if (_currentTime <= 0)
					{
						_lastOffset = _offset;
						_originAngle.z -= 150;
						_currentTime = 0;
						_dirY = -1;
						// The height was measured before this frame's upward offset is applied.
						// Adding _offset.y gives the peak height, which becomes the next fall's
						// reference.
						_originHeight = _currentHeight + _offset.y;
					}
				}

				_offset.x = SpeedX1 * Time.deltaTime;
				
				transform.localEulerAngles =angleRot;
			}
			
			
			if (_isGlide)
			{
				// Glide speed is SpeedX2 minus the friction term's derivative, FirctionX·t. With
				// SpeedX2 4 and FirctionX 2, the step turns negative near t = 2 s, which ends the
				// glide.
				var _DisplaceX = 0.5f * FirctionX * (Mathf.Pow(_currentTime + Time.deltaTime, 2) -
				                                     Mathf.Pow(_currentTime, 2));
				_offset.x = (SpeedX2 * Time.deltaTime)-_DisplaceX;
				
				_currentTime += Time.deltaTime;
				if (_offset.x < 0)
				{
					_isGlide = false;
					_currentTime = 0;
					if (_onGlideEnd != null)
					{
						// _onGlideEnd is not cleared, so it stays set for later glides.
						_onGlideEnd();
					}
				}
			}
			
			_lastOffset = _offset;
			transform.position += _offset;
		}

		protected virtual float GetDistanceToGround()
		{
			float _distance = 0;
			// Casts 40 units down against the Ground layer only; no hit returns 0.
			RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 40, 1 << LayerMask.NameToLayer("Ground"));
			if (hit)
			{
				_distance = hit.distance;
			}
			return _distance;
		}
		
		protected virtual float GetDistanceToCeil()
		{
			float _distance = 0;
			RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.up, 40, 1 << LayerMask.NameToLayer("Ceil"));
			if (hit)
			{
				_distance = hit.distance;
			}
			return _distance;
		}


		protected virtual void Awake()
		{
			_initLocalPos = transform.localPosition;
			_initLocalEuler = transform.localEulerAngles;
		}

		protected virtual void Update()
		{
			DeadMotion();
		}
	}
}
