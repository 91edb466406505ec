/*
 * Keeps one shared list of download records stored as UTF-8 JSON at PublicConfig.DownInfoPath. The
 * getter loads the list from disk when it is empty. Set and Del then replace, add or remove a
 * record matched by its Pinfo and rewrite the whole file. Every list access here takes one lock,
 * and changes are skipped until Start is true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mode;
using System.IO;
namespace Common {
    public static class DownListInfo {
        public static Boolean Start = false;//防止程序未唤醒就开始对John2中的List添加，删除，下载的时候会乱
        static readonly  object lockobj = new object();
       static List<JJDownInfo> list = new List<JJDownInfo>();

        public static List<JJDownInfo> DownListInfoList {
            get {
                lock (lockobj) {
                    // An empty list is reread from the file each time, including after Del removes
                    // the last record.
                    if (list.Count == 0) {
                        Read();
                    }
                    return list;
                }
            }
        }
        //读取方法
        private static void Read() {
            try {
                if (File.Exists(PublicConfig.DownInfoPath)) {
                    var val = JsonToDictionary.JsonToObject<List<JJDownInfo>>(File.ReadAllText(PublicConfig.DownInfoPath, Encoding.UTF8));
                    // A null result becomes an empty list, and if reading or parsing fails the
                    // current list stays as it was.
                    list= val == null ? new List<JJDownInfo>() : val;
                }
            } catch {
            }
        }

        //设置进行的方法
        public static void Set(JJDownInfo Info) {
            if (!Start) {
                return;
            }
            lock (lockobj) {
                // Records match when their Pinfo serializes to identical JSON text, so two
                // distinct objects with equal content count as the same record.
                var index = list.FindIndex((o) => JsonToDictionary.ObjectToJson(o.Pinfo) == JsonToDictionary.ObjectToJson(Info.Pinfo));
                if (index >= 0){
                    list[index] = Info;
                }else{
                    list.Add(Info);
                }
                // Saving inside the lock keeps file writes from Set and Del from overlapping.
                Save();
            }
        }
        //清除方法
        public static void Del(JJDownInfo Info) {                
            if(!Start){
                return;
            }
            lock (lockobj) {
                try{
                    var index = list.FindIndex((o) => JsonToDictionary.ObjectToJson(o.Pinfo) == JsonToDictionary.ObjectToJson(Info.Pinfo));
                  
                    if (index >= 0) {
                        list.RemoveAt(index);
                        // The file is rewritten only when a matching record was removed.
                        Save();
                    }

                }catch{}
                
            }
            
        }
        private static void Save() {
            try {
                var val = JsonToDictionary.ObjectToJson(list);
                File.WriteAllText(PublicConfig.DownInfoPath, val, Encoding.UTF8);
            } catch {
            }

        }

    }


}
