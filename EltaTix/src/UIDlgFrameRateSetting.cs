/*
 * Runs three frame-rate options (30, 60 and 90) as a single-choice group. Awake attaches a
 * UIToggleFrameRate to each option child and routes its clicks to OnToggleChoose. That method
 * turns on the clicked option by name, turns off the rest and stores its rate through
 * SetFrameRate. RefreshToggle pushes FrameRate back onto the toggles, for example after FrameRate
 * has been set from outside.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EltaTix
{
    /// <summary>
    /// 帧率设置脚本
    /// </summary>
    public class UIDlgFrameRateSetting : MonoBehaviour
    {
        /// <summary>
        /// Filled in Awake in the order 30, 60, 90.
        /// </summary>
        List<UIToggleFrameRate> _toggleSet = new List<UIToggleFrameRate>( );

        // Basic电影平滑度：30
        // Fluent流畅电影平滑度：60
        // Incredible令人难以置信电影平滑度：90
        public int FrameRate = 30;

        UIToggleFrameRate _normalToggle;
        UIToggleFrameRate _fluenceToggle;
        UIToggleFrameRate _incredibleToggle;
        public delegate void OnFrameRateValueChangedDelegate( bool bChanged );
        /// <summary>
        /// Invoked, only with true, when SetFrameRate receives a rate different from the stored
        /// one.
        /// </summary>
        public OnFrameRateValueChangedDelegate OnFrameRateValueChangedEvent;

        void Awake( )
        {
            Transform normal = transform.Find( "AutoRunBlock/BasicRateOption" );
            _normalToggle = normal?.gameObject.AddComponent<UIToggleFrameRate>();
            _normalToggle.FrameRate = 30;
            _normalToggle.OnToggleClickEvent = OnToggleChoose;
            _toggleSet.Add( _normalToggle );

            Transform fluence = transform.Find( "AutoRunBlock/FluentRateOption" );
            _fluenceToggle = fluence?.gameObject.AddComponent<UIToggleFrameRate>();
            _fluenceToggle.OnToggleClickEvent = OnToggleChoose;
            _fluenceToggle.FrameRate = 60;

            _toggleSet.Add( _fluenceToggle );

            Transform incredible = transform.Find( "AutoRunBlock/IncredibleRateOption" );
            _incredibleToggle = incredible?.gameObject.AddComponent<UIToggleFrameRate>();
            _incredibleToggle.OnToggleClickEvent = OnToggleChoose;
            _incredibleToggle.FrameRate = 90;

            _toggleSet.Add( _incredibleToggle );
        }

        /// <summary>
        /// Matches the option by GameObject name. bOn is not read, so the clicked option always
        /// ends on, even if the click switched its Toggle off.
        /// </summary>
        void OnToggleChoose( string name, bool bOn )
        {
            if ( _toggleSet != null )
            {
                for ( int i = 0; i < _toggleSet.Count; i++ )
                {
                    if ( _toggleSet[ i ].name == name )
                    {
                        _toggleSet[ i ].IsOn = true;
                        SetFrameRate( _toggleSet[ i ].FrameRate );
                    }
                    else
                    {
                        _toggleSet[ i ].IsOn = false;
                    }
                }
            }
        }

        /// <summary>
        /// The event fires before FrameRate is updated, so handlers still read the old rate. For
        /// example, going from 30 to 60 fires the event, but calling with 60 again does not.
        /// </summary>
        public void SetFrameRate( int frameRate )
        {
            if ( FrameRate != frameRate )
            {
                if ( OnFrameRateValueChangedEvent != null )
                {
                    OnFrameRateValueChangedEvent( true );
                }
            }

            FrameRate = frameRate;
        }

        /// <summary>
        /// Turns on only the option whose rate equals FrameRate; an unmatched value such as 45
        /// leaves all of them off.
        /// </summary>
        public void RefreshToggle( )
        {
            for ( int i = 0; i < _toggleSet.Count; i++ )
            {
                if ( _toggleSet[ i ].FrameRate == FrameRate )
                {
                    _toggleSet[ i ].IsOn = true;
                }
                else
                {
                    _toggleSet[ i ].IsOn = false;
                }
            }
        }
    }
}
