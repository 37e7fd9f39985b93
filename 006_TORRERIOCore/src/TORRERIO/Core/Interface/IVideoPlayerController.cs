/*
 * Contract exposing a settable video status and duration for a video player controller.
 */
using TORRERIO.Core.Models.Enums;
using System;

namespace TORRERIO.Core.Interface
{
    public interface IVideoPlayerController
    {
        VideoStatus Status { get; set; }
        TimeSpan Duration { get; set; }
    }
}
