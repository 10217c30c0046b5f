// Stand-in for the collaboration web backend (Domain and FrozenDomain in the app's settings):
// the login check that LoginWindow.login calls, the picture upload that FullScreenWindow.upload
// calls, and the download of an uploaded picture that FullScreenWindow.HandleFrozen loads.
// Users come from users.json beside this file; uploads go to a folder under the temp folder.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.StaticFiles;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
if (builder.Configuration["urls"] == null)
{
    builder.WebHost.UseUrls("http://localhost:8080");
}
WebApplication app = builder.Build();

// JsonNode keeps the property names exactly as users.json writes them.
JsonArray users = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json"))).AsArray();
string uploadDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "collaboration-uploads")).FullName;
JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

// Every answer carries all five keys. Failures keep HTTP 200, so the app reads and shows the message.
IResult Answer(bool success, JsonNode result, string message)
{
    JsonObject body = new JsonObject
    {
        ["success"] = success,
        ["code"] = success ? 200 : 500,
        ["result"] = result,
        ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
        ["message"] = message
    };
    return Results.Text(body.ToJsonString(jsonOptions), "application/json; charset=utf-8");
}

// The name and password come as form fields in the request body, never in the address.
app.MapPost("/jeecg-boot/industry/helmet/checkYcxzAccount", async (HttpRequest request) =>
{
    IFormCollection form = request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
    string passWord = form["passWord"];
    string userLoginName = form["userLoginName"];
    Console.WriteLine($"Server checkYcxzAccount {userLoginName}");
    if (string.IsNullOrEmpty(userLoginName) || string.IsNullOrEmpty(passWord))
    {
        return Answer(false, null, "缺少参数：用户名或密码为空");
    }
    JsonNode user = users.FirstOrDefault(u => (string)u["userLoginName"] == userLoginName);
    if (user == null)
    {
        return Answer(false, null, "用户不存在");
    }
    if ((string)user["password"] != passWord)
    {
        return Answer(false, null, "密码错误");
    }
    JsonArray userList = new JsonArray(users.Where(u => (string)u["deptId"] == (string)user["deptId"]).Select(u => u.DeepClone()).ToArray());
    return Answer(true, new JsonObject { ["helmetYcxz"] = user.DeepClone(), ["userList"] = userList }, "登录成功");
});

app.MapPost("/jeecg-boot/sys/upload/uploadFile", async (HttpRequest request) =>
{
    IFormFile file = request.HasFormContentType ? (await request.ReadFormAsync()).Files["file"] : null;
    if (file == null)
    {
        return Answer(false, null, "上传失败：没有文件");
    }
    string name = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName);
    Console.WriteLine($"Server uploadFile {file.FileName} -> {name}");
    using (FileStream stream = File.Create(Path.Combine(uploadDir, name)))
    {
        await file.CopyToAsync(stream);
    }
    return Answer(true, null, name);
});

app.MapGet("/{name}", (string name) =>
{
    // Only a plain file name directly inside the upload folder is served.
    string path = Path.Combine(uploadDir, Path.GetFileName(name));
    if (!File.Exists(path))
    {
        return Results.NotFound();
    }
    if (!new FileExtensionContentTypeProvider().TryGetContentType(path, out string contentType))
    {
        contentType = "application/octet-stream";
    }
    return Results.File(path, contentType);
});

app.Run();
