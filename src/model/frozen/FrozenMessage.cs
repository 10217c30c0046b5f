using System;

namespace pc_obtetia_collaboration.model.frozen {
    /// <summary>
    /// Content of the frozen-picture message. Property names are the JSON keys on both sides.
    /// </summary>
    public class FrozenMessage {
        public FrozenMessage(String picturePath, String pictureName) {
            this.picturePath = picturePath;
            this.pictureName = pictureName;
        }

        public String picturePath { get; set; }

        public String pictureName { get; set; }
    }
}
