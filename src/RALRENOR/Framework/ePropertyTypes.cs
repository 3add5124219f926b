/*
 * Five property value kinds numbered 0 to 4: INT, FLAG, FLOAT, STRING and OBJECT.
 */
namespace RALRENOR.Framework
{
    public enum ePropertyTypes
    {
        INT,
        FLAG,
        FLOAT,
        STRING,
        OBJECT
    }
}
