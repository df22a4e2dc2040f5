/*
 * Kinds of agreement; numbered from 0 in the order declared.
 */
namespace Common.Enums;

public enum AgreementType
{
    Rental,
    Service,
    Other
}
