/*
 * Holds the column name shared by every typed FieldInfo<T>, so columns of different value types
 * can be handled through one base type.
 */
namespace Quest.Schema.Common.Interfaces.Snapshot.Infos
{
    /// <summary>
    /// Identifies a column by its name.
    /// </summary>
    public abstract class FieldInfo
    {
        #region Fields

        private readonly string m_name;

        #endregion

        #region Constructors

        protected FieldInfo(string name)
        {
            m_name = name;
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return m_name; }
        }

        #endregion
    }
}
