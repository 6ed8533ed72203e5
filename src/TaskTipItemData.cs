/*
 * Plain holders for task config data, alone or paired with a position index.
 */
using UnityEngine;

namespace NORDEREN
{
    public class TaskTipItemData
    {
        public TaskData data;
    }

    public class TaskCompleteRecord
    {
        public int index;
        public TaskData data;
    }
}
