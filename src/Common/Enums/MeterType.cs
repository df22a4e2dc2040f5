/*
 * Utility a meter measures; the values are numbered from 0 in the order declared.
 */
namespace Common.Enums;

public enum MeterType
{
    Electricity,
    Water,
    Gas,
    Heating
}
