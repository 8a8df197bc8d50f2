using System.Collections.Generic;
using Quest.Schema.Common.Scripts.ScriptFormatter.Parts;
using Quest.Shared.Utils;

namespace Quest.Schema.Common.Scripts.ScriptFormatter
{
    /// <summary>
    /// The WHERE part of a script: its own condition and the conditions added to it.
    /// </summary>
    public sealed class WherePart<TWhere> where TWhere : IWhereScriptPart
    {
        #region Fields

        private readonly string m_mainPart;

        private readonly List<TWhere> m_subParts = new List<TWhere>();

        private string m_additionSubPartsType = " AND ";

        #endregion

        #region Constructors

        internal WherePart(string mainPart)
        {
            m_mainPart = mainPart;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the operator that joins the conditions.
        /// </summary>
        public string AdditionSubPartsType
        {
            get { return m_additionSubPartsType; }
            set { m_additionSubPartsType = value; }
        }

        #endregion

        #region Methods

        public void AddSubPart(TWhere subPart)
        {
            m_subParts.Add(subPart);
        }

        /// <summary>
        /// Gets the conditions joined (the script's own one in brackets), or null where there is none.
        /// </summary>
        public string GetScript()
        {
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(m_mainPart))
            {
                parts.Add(m_subParts.Count == 0 ? m_mainPart : "(" + m_mainPart + ")");
            }
            foreach (TWhere subPart in m_subParts)
            {
                parts.Add(subPart.GetScript());
            }
            string result = StringHelper.CombineWithDelimiterExcludeNull(m_additionSubPartsType, parts);
            return result.Length == 0 ? null : result;
        }

        #endregion
    }
}
