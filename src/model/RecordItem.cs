using System;

namespace pc_obtetia_collaboration.model {
    /// <summary>
    /// One recording in the Records folder: the name shown and the file's own name.
    /// </summary>
    public class RecordItem {
        public RecordItem(int index, String name, String fileName, String duration, String size) {
            Index = index;
            Name = name;
            FileName = fileName;
            Duration = duration;
            Size = size;
        }

        public int Index { get; }

        public String Name { get; }

        public String FileName { get; }

        public String Duration { get; }

        public String Size { get; }
    }
}
