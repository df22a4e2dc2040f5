/*
 * Writes a list of expenses to an Excel workbook at rootPath/fileName with EPPlus, replacing any
 * existing file. A single "Payments" sheet gets a header row. From row 2 on, it gets one row per
 * expense with its Id, its Type, and its Value joined with its AccountNumber.
 */
using BLL.DTO.Expenses;
using OfficeOpenXml;

namespace Web.Utils;

public static class ExportDocsUtil
{
    public static bool ExportOrdersToXLSX(List<ExpensesDTO> payments, string rootPath, string fileName)
    {
        var file = new FileInfo(Path.Combine(rootPath, fileName));

        if (file.Exists)
        {
            file.Delete();
            file = new FileInfo(Path.Combine(rootPath, fileName));
        }

        using (var xlPackage = new ExcelPackage(file))
        {
            var worksheet = xlPackage.Workbook.Worksheets.Add("Payments");

            worksheet.Cells.AutoFitColumns(10, 70);

            worksheet.Cells[1, 1].Value = "ID";
            worksheet.Cells[1, 2].Value = "Type";
            worksheet.Cells[1, 3].Value = "Data";

            int row = 2;

            foreach (var paym in payments)
            {
                worksheet.Cells[row, 1].Value = paym.Id;
                worksheet.Cells[row, 2].Value = paym.Type;
                worksheet.Cells[row, 3].Value = $"{paym.Value}, {paym.AccountNumber}, ";

                row++;
            }

            xlPackage.Save();
        }

        // Returns true whenever no exception has been thrown.
        return true;
    }
}
