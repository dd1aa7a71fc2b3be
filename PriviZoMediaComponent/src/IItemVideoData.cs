/*
 * Declares the saved settings of a video item: how it starts, ends and loops, its player mode and
 * style, its volume and control panel, and its size and local transform relative to its parent.
 */
using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace PriviZo.MediaComponent
{
	public interface IItemVideoData
	{	
		/********循环播放(只对于自动播放有效)********/
		bool BLoop{ get; set;}
		
		/*******转场特效**********/
		bool IsSwitchEffect{ get; set;}
		
		/********播放方式(手动播放，自动播放)**********/
		PLAYING_SETTING StartSetting{get;set;}
		
		/********播放结束方式：手动、自动**********/
		PLAYING_SETTING EndSetting{get;set;}
		
		/******播放器模式: 播放第一帧--黑屏, 无音频播放-无进度条控制播放， 播放最后一帧---黑屏*******/
		MEDIA_MODE MediaMode{ get; set;}

		//scale
		float Width{get;set;}
		float Height{get;set;}
		int FullScreenMode{get;set;}
		float Volumn{get;set;}
		bool BCtrlsHide{get;set;}
		//改变点：增加（播放完回到首帧）
		bool BRewindAfterEnding {get;set;}
		//风格
		int VideoStyleID{get;set;}
		//----
		Vector3 LocalPosition{ get; set;}
		Vector3 LocalRotation{ get; set;}
		Vector3 LocalScale{ get; set;}
	}
}
