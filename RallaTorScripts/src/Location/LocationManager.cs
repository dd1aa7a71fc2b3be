/*
 * Holds the serializable list of regional locations read from the login configuration and tracks
 * which one is current. InitLocation pulls the list from ConfigManager, whose configuration must
 * already be loaded, then selects the stored CurrLocation index. Selecting a location points both
 * login modules at that location's host version and environments, then notifies OnSetLocation
 * listeners with the chosen entry.
 */
using System;
using System.ComponentModel;
using System.Security.Policy;
using Autofac;
using RallaTor.Scripts.Data;
using UnityEngine;
using UnityEngine.Events;

namespace RallaTor.Scripts.Location
{

	[Serializable]
	public class LocationListModel
	{
		public int CurrLocation;
		public System.Collections.Generic.List<LocationModel> Locations;
	}

	[Serializable]
	public class LocationModel
	{
		public string ForgetPasswordWebURL;
		public string RegisterWebURL;
        public string taldanexAppId;

		public OrganizationConfig OrganizationConfig;
		public OrganizationConfig RegisterOrganization;
		
		public CountryCodesConfig CountryCodesConfig;
		public string Location;
		public string Title;
		public int UCHostVersion;
		public int UCHostEnvironment;
		public int VUCHostEnvironment;
		public System.Collections.Generic.List<string> ThirdPlatLogin;
	}

	[Register(Singleton = true)]
	public class LocationManager
	{
		private LocationListModel _locationList;
		
		private int _currLocationIndex;
		private LocationModel _currLocation;

		/// <summary>
		/// Raised with the newly selected location after the login hosts have been switched.
		/// </summary>
		public UnityAction<LocationModel> OnSetLocation;

		public LocationModel CurrLocation { get{ return _currLocation; } }
		public LocationListModel LocationList { get{ return _locationList; } }

		public void InitLocation()
		{
			LoadLocationConfig();
			if (_locationList != null && _locationList.Locations != null && _locationList.Locations.Count > 0)
			{
				SetLocation(_locationList.CurrLocation);
			}
		}
		
		public void LoadLocationConfig()
		{
			var configMgr = DependencyInjection.Container.Resolve<RallaTor.Scripts.Settings.ConfigManager>();
			_locationList = configMgr.ConfigData.Location;
		}

		public void SetLocation(int locationIndex)
		{
			// An index past the end of the list falls back to the first location; for example,
			// index 3 with two locations selects index 0.
			if (!(_locationList.Locations.Count > locationIndex))
			{
				locationIndex = 0;
			}

			if (_locationList != null && _locationList.Locations != null && _locationList.Locations.Count > locationIndex)
			{
				_currLocationIndex = locationIndex;
				_currLocation = _locationList.Locations[locationIndex];
				if (_currLocation != null)
				{
					// The integer config fields are cast directly to the login modules' enums, so
					// the config must store those enums' numeric values.
					PriviZo.Network.Login.LoginModule.Instance.SetUCHost((PriviZo.Network.Login.LoginModule.UCHostVersion)_currLocation.UCHostVersion, (PriviZo.Network.Login.LoginModule.UCHostEnvironment)_currLocation.UCHostEnvironment);
                    PriviZo.Network.Login.VLoginModule.Instance.VUCEnvironment = (PriviZo.Network.UrlManager.VUCHostType)_currLocation.VUCHostEnvironment;
				// Listeners are invoked only when the chosen entry is non-null.
				OnSetLocation?.Invoke(_currLocation);
				}
			}
		}
	}
}
