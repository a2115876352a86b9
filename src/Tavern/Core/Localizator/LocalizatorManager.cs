/*
 * Loads a table of localized strings from an XML file through the task manager and serves them by
 * numeric id. Initialize must be called first. Until TaskRespondHandle receives a successful Xml
 * task the table is empty, and every lookup returns the text error.
 */
using System.Collections.Generic;
using System.Text;
using eSavca.Observer;
using Tavern.Core.Resources;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;

namespace Tavern.Core.Localizator
{
    public class LocalizatorManager
    {
        #region SINGLETON

        private static readonly LocalizatorManager _instance = new LocalizatorManager();
        public static LocalizatorManager Instance
        {
            get
            {
                return _instance;
            }
        }

        #endregion

        private Dictionary<int, string> _book;

        public void Initialize()
        {
            StringBuilder path = new StringBuilder();

            // Internal builds use the relative GameResources path as it is; other builds put the
            // application data path in front of it.
            if (!Settings.isInternal)
            {
                path.Append(Settings.AppDataPath);
            }

            path.Append("GameResources/localizator.xml");

            var param = new object[] { path, new LocalizatorProtocol(), new TaskTicket("localizator") };

            TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Xml, param), TaskRespondHandle);
        }

        public string GetString(int id)
        {
            // A missing table and an unknown id both return the literal error instead of throwing,
            // so callers always get a string they can display.
            if (_book == null || !_book.ContainsKey(id))
            {
                return "error";
            }

            return _book[id];
        }

        public WrapType GetWrapType()
        {
            // Picks the wrap type from the text of id 124. It returns Half when that text equals
            // this fixed literal and Normal otherwise, including before the table is loaded.
            if (this.GetString(124).Equals("레벨"))
            {
                return WrapType.Half;
            }
            else
            {
                return WrapType.Normal;
            }
        }

        private void TaskRespondHandle(object sender, ERespond data)
        {
            var task = (ATask)data.Data;
            if (task.Status == TaskStatus.Success)
            {
                switch (task.Type)
                {
                    case TaskType.Xml:
                        var taskTicket = (TaskTicket)task.DataHolding;
                        var protocol = (LocalizatorProtocol)taskTicket.Data;

                        // A new dictionary replaces any earlier table. Dictionary.Add throws on a
                        // duplicate key, so each line's ID must be unique.
                        _book = new Dictionary<int, string>();
                        foreach (var item in protocol.Line)
                        {
                            _book.Add(item.ID, item.Value);
                        }

                        break;
                }
            }
            else
            {
                // On failure the previous table is kept, or there is still none.
                Debug.Log("localizator file not found!!!");
            }
        }
    }
}
