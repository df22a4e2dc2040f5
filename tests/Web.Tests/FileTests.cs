/*
 * Exercises the file endpoints on records created through the API. A meter posted with two
 * attached files is read back as a zip, then one file at a time, and then one of its files is
 * deleted. An invoice's files are requested with a missing record id, a missing name and a name
 * with parent-directory segments. All three failures go through AssertFileNotFound, so they must
 * give the same reply. File bodies are expected to read "content of " followed by the file name.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Web.Tests;

[Collection("api")]
public class FileTests(ApiFactory api)
{
    /// <summary>
    /// Single check for every not-found case, so a missing record, a missing name and a name that
    /// leaves the record's folder are held to one status and one body code.
    /// </summary>
    private static async Task AssertFileNotFound(HttpResponseMessage response)
    {
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal(701, (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetInt32());
    }

    [Fact]
    public async Task Files_of_a_record_as_zip_one_by_one_and_deleted()
    {
        var admin = await api.Admin();
        var flatId = await ApiFactory.CreateFlat(admin, "Files flat");
        await admin.PostAsync("/api/Meter/Create", ApiFactory.Form(new { Type = "Water", Category = "Individual", Value = 1, FlatId = flatId }, "a.txt", "b.txt"));
        var id = (await admin.GetFromJsonAsync<JsonElement[]>($"/api/Meter/GetAllByFlatId?flatId={flatId}"))!.Single().GetProperty("id").GetInt32();

        using (var zip = new ZipArchive(await admin.GetStreamAsync($"/api/File/GetFilesZip?entityName=meters&id={id}")))
        {
            // Sorting by name keeps the test independent of the order the zip is written in, and
            // makes entries[1] the b.txt entry.
            var entries = zip.Entries.OrderBy(e => e.Name).ToList();
            Assert.Equal(["a.txt", "b.txt"], entries.Select(e => e.Name));
            Assert.Equal("content of b.txt", new StreamReader(entries[1].Open()).ReadToEnd());
        }
        Assert.Equal("content of a.txt", await admin.GetStringAsync($"/api/File/GetFile?itemName=meters&fileName=a.txt&id={id}"));

        // The client from CreateClient sends no token, so this delete must be refused with 401
        // before the admin's delete is tried.
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.CreateClient().DeleteAsync($"/api/File/Delete?itemName=meters&fileName=a.txt&id={id}")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await admin.DeleteAsync($"/api/File/Delete?itemName=meters&fileName=a.txt&id={id}")).StatusCode);
        var meter = await admin.GetFromJsonAsync<JsonElement>($"/api/Meter/GetById?id={id}");
        // Deleting a file also removes it from the meter's fileNames, which leaves only b.txt.
        Assert.Equal(["b.txt"], meter.GetProperty("fileNames").EnumerateArray().Select(n => n.GetString()));
        await AssertFileNotFound(await admin.GetAsync($"/api/File/GetFile?itemName=meters&fileName=a.txt&id={id}"));
    }

    [Fact]
    public async Task Missing_or_climbing_files_are_not_found()
    {
        var admin = await api.Admin();
        var flatId = await ApiFactory.CreateFlat(admin, "No files flat");
        await admin.PostAsync("/api/Invoice/Create", ApiFactory.Form(new { Status = "Unpaid", Title = "t", Value = 1, EndTime = 0, FlatId = flatId }, "invoice.txt"));
        var id = (await admin.GetFromJsonAsync<JsonElement[]>($"/api/Invoice/GetAllByFlatId?flatId={flatId}"))!.Single().GetProperty("id").GetInt32();
        Assert.Equal("content of invoice.txt", await admin.GetStringAsync($"/api/File/GetFile?itemName=invoices&fileName=invoice.txt&id={id}"));

        // id + 1000 is taken as an id with no invoice, so the zip request must get the not-found
        // reply.
        await AssertFileNotFound(await admin.GetAsync($"/api/File/GetFilesZip?entityName=invoices&id={id + 1000}"));
        await AssertFileNotFound(await admin.GetAsync($"/api/File/GetFile?itemName=invoices&fileName=none.txt&id={id}"));
        // The name is URL-escaped so it arrives as one query value. A path that climbs out of the
        // record's folder must get the same reply as a missing file.
        await AssertFileNotFound(await admin.GetAsync($"/api/File/GetFile?itemName=invoices&fileName={Uri.EscapeDataString("../../../appsettings.json")}&id={id}"));
    }
}
