/*
 * Downloads, deletes and writes files by identifier, with each call returning an observable uint
 * stream; downloads take either identifier strings or file information objects.
 */
using System;
using Dordera.ProdCom.Types.Model.File;

namespace Dordera.ProdCom.Types.Services.Fido;

public interface IFidoService
{
    // ReSharper disable once UnusedMemberInSuper.Global
    public IObservable<uint> DownloadFiles(params string[] fileIdentifiers);

    public IObservable<uint> DownloadFiles(params IFileInformation[] fileIdentifiers);

    public IObservable<uint> DeleteFiles(params string[] fileIdentifiers);

    public IObservable<uint> WriteFile(string fileIdentifier, string content);
}
