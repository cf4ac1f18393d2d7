<%@ WebService Language="C#" CodeBehind="ServiceDiscovery.asmx.cs" Class="Melnotro.DxpAppServer.ServiceDiscovery.ServiceDiscovery" %>
