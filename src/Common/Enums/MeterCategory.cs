/*
 * Whether a meter serves one unit or is shared.
 */
namespace Common.Enums;

public enum MeterCategory
{
    Individual,
    Common
}
