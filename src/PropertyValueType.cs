/*
 * How a bonus node of a PropertyValue chain counts: RATE adds its value as a flat amount, VALUE adds
 * that percentage of the base (see PropertyIntValue/PropertyFloatValue.Calculation).
 */
public enum PropertyValueType
{
    VALUE = 0,
    RATE = 1,
}
