/*
 * Defines the SOAP message shapes for one set of service operations. Each operation has a request
 * and a response message contract, and each of those has a single unwrapped Body member. That Body
 * is a data contract holding the parameters or the result field. A call fills a ...RequestBody,
 * sets it as Body of the matching ...Request, and the channel writes it under the element name
 * given in MessageBodyMember. The reply is read back into ...Response, whose Body carries either a
 * holder object or one of the ArrayOf... lists. Order values fix the element sequence on the wire,
 * and every class except the three list types is partial, so members can be added elsewhere.
 */
namespace MELVELIX.BDEService {
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System;
    
    
    [DataContractAttribute(Name="extDok", Namespace="http://tempuri.org/")]
    public partial class extDok {
        /// <summary>
        /// EmitDefaultValue=false drops this element from outgoing XML while the array is null.
        /// With no Order it is written before message (Order 1), and a reply lacking either element
        /// leaves that property null.
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue=false)] public byte[] dokInhalt { get; set; }
        [DataMemberAttribute(EmitDefaultValue=false, Order=1)] public string message { get; set; }
    }
    
    [DataContractAttribute(Name="prodHolder", Namespace="http://tempuri.org/")]
    public partial class prodHolder {
    }
    
    [DataContractAttribute(Name="vmHolder", Namespace="http://tempuri.org/")]
    public partial class vmHolder {
        /// <summary>
        /// IsRequired=true makes deserialization throw if a reply omits Datum or any of the three
        /// counts below, instead of leaving them at DateTime.MinValue or 0. On output these four
        /// are always written.
        /// </summary>
        [DataMemberAttribute(IsRequired=true)] public DateTime Datum { get; set; }
        [DataMemberAttribute(IsRequired=true, Order=1)] public int AnzahlGebucht { get; set; }
        [DataMemberAttribute(IsRequired=true, Order=2)] public int AnzahlAnwesend { get; set; }
        [DataMemberAttribute(IsRequired=true, Order=3)] public int AnzahlVerfuegbar { get; set; }
    }
    
    [DataContractAttribute(Name="maHolder", Namespace="http://tempuri.org/")]
    public partial class maHolder {
        /// <summary>
        /// id must be present in every item, while name may be missing and then stays null because
        /// it uses EmitDefaultValue=false.
        /// </summary>
        [DataMemberAttribute(IsRequired=true)] public int id { get; set; }
        [DataMemberAttribute(EmitDefaultValue=false, Order=1)] public string name { get; set; }
        /// <summary>
        /// type is required as well, so each reply item must carry a value that the serializer can
        /// map onto MitarbeiterType, or reading the whole reply fails.
        /// </summary>
        [DataMemberAttribute(IsRequired=true, Order=2)] public MitarbeiterType type { get; set; }
    }
    
    /// <summary>
    /// Maps the XML collection ArrayOfProdHolder, with one prodHolder element per item, onto
    /// List&lt;prodHolder&gt;. The two list types below follow the same pattern, so results can be
    /// used directly as lists.
    /// </summary>
    [CollectionDataContractAttribute(Name="ArrayOfProdHolder", Namespace="http://tempuri.org/", ItemName="prodHolder")]
    public class ArrayOfProdHolder : System.Collections.Generic.List<prodHolder> {
    }
    
    [CollectionDataContractAttribute(Name="ArrayOfVmHolder", Namespace="http://tempuri.org/", ItemName="vmHolder")]
    public class ArrayOfVmHolder : System.Collections.Generic.List<vmHolder> {
    }
    
    [CollectionDataContractAttribute(Name="ArrayOfMaHolder", Namespace="http://tempuri.org/", ItemName="maHolder")]
    public class ArrayOfMaHolder : System.Collections.Generic.List<maHolder> {
    }
    
    [MessageContractAttribute(IsWrapped=false)]
    public partial class getDokumentRequest {
        /// <summary>
        /// IsWrapped=false adds no wrapper element: this member itself becomes the SOAP body
        /// element under the given Name. Every request and response pair below repeats this shape.
        /// </summary>
        [MessageBodyMemberAttribute(Name="getDokument", Namespace="http://tempuri.org/", Order=0)] public getDokumentRequestBody Body;
    }
    
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getDokumentRequestBody {
        /// <summary>
        /// A null pfad is left out of the request entirely because of EmitDefaultValue=false; it is
        /// not sent as an empty element.
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)] public string pfad;
    }
    
    [MessageContractAttribute(IsWrapped=false)]
    public partial class getDokumentResponse {
        [MessageBodyMemberAttribute(Name="getDokumentResponse", Namespace="http://tempuri.org/", Order=0)] public getDokumentResponseBody Body;
    }
    
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class getDokumentResponseBody {
        /// <summary>
        /// If the reply has no result element, getDokumentResult stays null, so it has to be
        /// checked before dokInhalt or message is read.
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)] public extDok getDokumentResult;
    }
    
    [MessageContractAttribute(IsWrapped=false)]
    public partial class GetProduktivitaetPerProjRequest {
        [MessageBodyMemberAttribute(Name="GetProduktivitaetPerProj", Namespace="http://tempuri.org/", Order=0)] public GetProduktivitaetPerProjRequestBody Body;
    }
    
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetProduktivitaetPerProjRequestBody {
        [DataMemberAttribute(Order=0)] public int proj_id;
        /// <summary>
        /// Without EmitDefaultValue=false, a null begin or end is still written as an element
        /// marked nil, so the service receives an explicit null. proj_id is a plain int and is
        /// always sent, 0 included.
        /// </summary>
        [DataMemberAttribute(Order=1)] public Nullable<DateTime> begin;
        [DataMemberAttribute(Order=2)] public Nullable<DateTime> end;
    }
    
    [MessageContractAttribute(IsWrapped=false)]
    public partial class GetProduktivitaetPerProjResponse {
        [MessageBodyMemberAttribute(Name="GetProduktivitaetPerProjResponse", Namespace="http://tempuri.org/", Order=0)] public GetProduktivitaetPerProjResponseBody Body;
    }
    
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetProduktivitaetPerProjResponseBody {
        /// <summary>
        /// The list is null, not empty, when the response carries no result element.
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)] public ArrayOfProdHolder GetProduktivitaetPerProjResult;
    }
    
    [MessageContractAttribute(IsWrapped=false)]
    public partial class GetVerfuegbareMitarbeiterRequest {
        [MessageBodyMemberAttribute(Name="GetVerfuegbareMitarbeiter", Namespace="http://tempuri.org/", Order=0)] public GetVerfuegbareMitarbeiterRequestBody Body;
    }
    
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetVerfuegbareMitarbeiterRequestBody {
        [DataMemberAttribute(Order=0)] public DateTime begin;
        [DataMemberAttribute(Order=1)] public DateTime end;
        /// <summary>
        /// projId may be null and is then sent as a nil element. begin, end and standortId are
        /// value types and always carry a value, DateTime.MinValue or 0 if never set.
        /// </summary>
        [DataMemberAttribute(Order=2)] public Nullable<int> projId;
        [DataMemberAttribute(Order=3)] public int standortId;
    }
    
    [MessageContractAttribute(IsWrapped=false)]
    public partial class GetVerfuegbareMitarbeiterResponse {
        [MessageBodyMemberAttribute(Name="GetVerfuegbareMitarbeiterResponse", Namespace="http://tempuri.org/", Order=0)] public GetVerfuegbareMitarbeiterResponseBody Body;
    }
    
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetVerfuegbareMitarbeiterResponseBody {
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)] public ArrayOfVmHolder GetVerfuegbareMitarbeiterResult;
    }
    
    [MessageContractAttribute(IsWrapped=false)]
    public partial class GetVerfuegbareMitarbeiterProjleiterRequest {
        [MessageBodyMemberAttribute(Name="GetVerfuegbareMitarbeiterProjleiter", Namespace="http://tempuri.org/", Order=0)] public GetVerfuegbareMitarbeiterProjleiterRequestBody Body;
    }
    
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetVerfuegbareMitarbeiterProjleiterRequestBody {
        [DataMemberAttribute(Order=0)] public DateTime begin;
        [DataMemberAttribute(Order=1)] public DateTime end;
        [DataMemberAttribute(Order=2)] public Nullable<int> projId;
        [DataMemberAttribute(Order=3)] public int standortId;
        /// <summary>
        /// Same fields and order as GetVerfuegbareMitarbeiterRequestBody, with userId appended at
        /// Order 4, so the shared elements keep their positions.
        /// </summary>
        [DataMemberAttribute(Order=4)] public Nullable<int> userId;
    }
    
    [MessageContractAttribute(IsWrapped=false)]
    public partial class GetVerfuegbareMitarbeiterProjleiterResponse {
        [MessageBodyMemberAttribute(Name="GetVerfuegbareMitarbeiterProjleiterResponse", Namespace="http://tempuri.org/", Order=0)] public GetVerfuegbareMitarbeiterProjleiterResponseBody Body;
    }
    
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetVerfuegbareMitarbeiterProjleiterResponseBody {
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)] public ArrayOfVmHolder GetVerfuegbareMitarbeiterProjleiterResult;
    }
    
    [MessageContractAttribute(IsWrapped=false)]
    public partial class GetAnwesendeMitarbeiterRequest {
        [MessageBodyMemberAttribute(Name="GetAnwesendeMitarbeiter", Namespace="http://tempuri.org/", Order=0)] public GetAnwesendeMitarbeiterRequestBody Body;
    }
    
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetAnwesendeMitarbeiterRequestBody {
        /// <summary>
        /// Here a single datum together with standortId takes the place of the begin/end range used
        /// by the two queries above.
        /// </summary>
        [DataMemberAttribute(Order=0)] public DateTime datum;
        [DataMemberAttribute(Order=1)] public int standortId;
    }
    
    [MessageContractAttribute(IsWrapped=false)]
    public partial class GetAnwesendeMitarbeiterResponse {
        [MessageBodyMemberAttribute(Name="GetAnwesendeMitarbeiterResponse", Namespace="http://tempuri.org/", Order=0)] public GetAnwesendeMitarbeiterResponseBody Body;
    }
    
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetAnwesendeMitarbeiterResponseBody {
        /// <summary>
        /// Returns maHolder items rather than vmHolder, so each entry is read under the IsRequired
        /// rules set on maHolder's id and type.
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)] public ArrayOfMaHolder GetAnwesendeMitarbeiterResult;
    }
}
