/*
 * XmlSerializer fills these plain public fields from map.xml, and Form1.loadMap turns them into a
 * mapRule.
 */
using System.Collections.Generic;

namespace WindowsApplication2
{
    /// <summary>
    ///  マップ定義 (map.xml) の内容を保持します
    /// </summary>
    public class mapInfo
    {
        public string Title;
        public int StartX;
        public int StartY;
        public int MaxFloor;
        public List<chipInfo> Chips;
        public List<colorInfo> Colors;
    }
}
