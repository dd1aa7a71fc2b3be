/*
 * Declares one converter contract per media kind. Each takes its parameter struct by value and
 * hands back the resulting BaseInstance through an optional callback, so callers may pass no
 * callback at all.
 */
using System;
using PriviZo.DataProvider.BaseData;

namespace EltaTix.ResReplacer
{
    public interface IAudioConverter
    {
        void ConvertToAudio(ConvertAudioParam param, Action<BaseInstance> callback = null);
    }

    public interface IImageConverter
    {
        void ConvertToImage(ConvertImageParam param, Action<BaseInstance> callback = null);
    }

    public interface IVideoConverter
    {
        void ConvertToVideo(ConvertVideoParam param, Action<BaseInstance> callback = null);
    }

    public interface ITextConverter
    {
        void ConvertText(ConvertTextParam param, Action<BaseInstance> callback = null);
        /// <summary>
        /// ConvertAllText's callback also receives an int along with each instance.
        /// </summary>
        void ConvertAllText(ConvertTextParam param, Action<int, BaseInstance> callback = null);
    }
}
