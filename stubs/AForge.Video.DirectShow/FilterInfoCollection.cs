// Stand-in for AForge.Video.DirectShow (the real library enumerates DirectShow devices): the device list holds
// one virtual camera for the video input category.
using System;
using System.Collections;

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public FilterInfo(string monikerString)
        {
            MonikerString = monikerString;
        }

        public string MonikerString { get; private set; }
    }

    public class FilterInfoCollection : CollectionBase
    {
        private const string VirtualCameraMoniker = "@device:virtual:camera0";

        public FilterInfoCollection(Guid category)
        {
            if (category == FilterCategory.VideoInputDevice)
            {
                InnerList.Add(new FilterInfo(VirtualCameraMoniker));
            }
        }

        public FilterInfo this[int index]
        {
            get { return (FilterInfo)InnerList[index]; }
        }
    }
}
