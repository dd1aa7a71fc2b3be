/*
 * Shows a spinner child named LoadingCircle while loading and turns it by -30 degrees about z
 * roughly every 0.1 seconds. EnableLoading and DisableLoading toggle it, and each FixedUpdate
 * hides it whenever the device reports no network reachability.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

#region Module
namespace EvvoTix.MicroBlog
{
	public class UIImgLoading : MonoBehaviour
	{
		private GameObject _loadingImg = null;

		private bool _isLoading = false;

		private float _loadingTimer = 0f;
		/// <summary>
		/// Twelve 30-degree steps make a full turn, so one turn takes about 1.2 seconds.
		/// </summary>
		private float _loadingTime = 0.1f;
		void Awake()
    	{
    		// The child must exist, because .gameObject is read straight from the lookup result.
    		this._loadingImg = UIUtility.FindDeepChild(this.gameObject, "LoadingCircle").gameObject;
    		DisableLoading();
    	}

		void FixedUpdate()
    	{
    		LoadingCircle();
    	}

		public void DisableLoading()
		{
    		if (this._loadingImg!= null)
    		{
    			this._loadingImg.transform.localRotation = Quaternion.identity;
    			this._isLoading = false;
			    this._loadingImg.SetActive(false);
    		}
		}

    	public void  EnableLoading()
    	{
    		if (this._loadingImg!= null)
    		{
    			this._isLoading = true;
			    this._loadingImg.SetActive(true);
    		}
    	}

		private void LoadingCircle()
    	{
    		if (Application.internetReachability == NetworkReachability.NotReachable)
    		{
    			DisableLoading();
    		}
    		if (this._isLoading && this._loadingImg != null)
    		{
    			if (this._loadingImg.activeSelf)
    			{
    				if (this._loadingTimer >= this._loadingTime)
    				{
    					this._loadingImg.transform.eulerAngles += new Vector3(0, 0, -30);
    					this._loadingTimer = 0;
    				}
    				// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the timer
    				// advances by that amount on each call.
    				this._loadingTimer += Time.deltaTime;
    			}
    			
    		}
    	}
	}
}
#endregion
