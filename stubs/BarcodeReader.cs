// Stand-in for the Unity build of ZXing.Net's BarcodeReader: hands camera pixels to the package's own decoder.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric
    {
        public IList<BarcodeFormat> PossibleFormats { get => Options.PossibleFormats; set => Options.PossibleFormats = value; }
        public bool TryHarder { get => Options.TryHarder; set => Options.TryHarder = value; }
        public Result Decode(Color32[] rawColor32, int width, int height) =>
            Decode(MemoryMarshal.AsBytes<Color32>(rawColor32).ToArray(), width, height, RGBLuminanceSource.BitmapFormat.RGBA32);
    }
}
