DALTAVO.Server.StubServer.Create(args).Run();
