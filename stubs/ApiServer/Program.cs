CyraVex.Stubs.ApiServer.StubApi.Create(args).Run();
