using System.Collections.Generic;

namespace belriVex.Common
{
    /// <summary>
    /// Filas leídas por WebHelper.JsonToArrayDictionary: los llamadores las guardan como
    /// List&lt;Dictionary&lt;string, string&gt;&gt; o como Dictionary&lt;string, string&gt;[].
    /// </summary>
    public class JsonRowList : List<Dictionary<string, string>>
    {
        public static implicit operator Dictionary<string, string>[](JsonRowList rows)
        {
            return rows?.ToArray();
        }
    }
}
