using Quest.Shared.Resources;

namespace Quest.Schema.Common.Scripts
{
    /// <summary>
    /// The context of script declarations: where their text is read from.
    /// </summary>
    public class ScriptContext<TDvsr>
    {
        #region Fields

        private readonly ResourceFileExtractor m_extractor;

        #endregion

        #region Constructors

        public ScriptContext(ResourceFileExtractor extractor)
        {
            m_extractor = extractor;
        }

        #endregion

        #region Properties

        public ResourceFileExtractor Extractor
        {
            get { return m_extractor; }
        }

        #endregion
    }
}
