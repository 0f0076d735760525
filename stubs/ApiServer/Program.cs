var app = CyraVex.Stubs.ApiServer.StubApi.Create(args);
await app.StartAsync();
// Each line typed on the console goes to every open notification socket.
while (Console.ReadLine() is { } line)
{
    await app.Services.GetRequiredService<CyraVex.Stubs.ApiServer.Notices>().SendAsync(line);
}
await app.WaitForShutdownAsync();
