using System;

namespace pc_obtetia_collaboration.control.record
{
    /// <summary>
    /// 录屏计划：在 StartDateTime 与 StopDateTime 之间录制，每 PartMinutes 分钟一个文件
    /// </summary>
    public class ScreenRecorderTemplate
    {
        public bool IsAutoStartUp { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime StopDateTime { get; set; }

        public int PartMinutes { get; set; }
    }
}
