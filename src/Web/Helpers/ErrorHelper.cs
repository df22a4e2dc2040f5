/*
 * Holds a fixed table of two error codes with messages, and each property finds its entry by code,
 * returning null if the code is absent.
 */
namespace Web.Helpers
{
    public class ErrorHelper
    {
        public ErrorModel WrongData => _codeOferrors.FirstOrDefault(x => x.Code == 102);
        public ErrorModel FileNotFound => _codeOferrors.FirstOrDefault(x => x.Code == 701);

        private readonly ErrorModel[] _codeOferrors = new ErrorModel[2]
        {
            new ErrorModel(102, "Wrong data"),
            new ErrorModel(701, "File not found")
        };
    }
}
