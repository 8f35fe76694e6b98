namespace MELVELIX.BDEService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class BDEServiceSoapClient : System.ServiceModel.ClientBase<MELVELIX.BDEService.BDEServiceSoap>, MELVELIX.BDEService.BDEServiceSoap {
        
        public BDEServiceSoapClient() {
        }
        
        public BDEServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public BDEServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BDEServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public BDEServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MELVELIX.BDEService.getDokumentResponse MELVELIX.BDEService.BDEServiceSoap.getDokument(MELVELIX.BDEService.getDokumentRequest request) {
            return base.Channel.getDokument(request);
        }
        
        public MELVELIX.BDEService.extDok getDokument(string pfad) {
            MELVELIX.BDEService.getDokumentRequest inValue = new MELVELIX.BDEService.getDokumentRequest();
            inValue.Body = new MELVELIX.BDEService.getDokumentRequestBody();
            inValue.Body.pfad = pfad;
            MELVELIX.BDEService.getDokumentResponse retVal = ((MELVELIX.BDEService.BDEServiceSoap)(this)).getDokument(inValue);
            return retVal.Body.getDokumentResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<MELVELIX.BDEService.getDokumentResponse> MELVELIX.BDEService.BDEServiceSoap.getDokumentAsync(MELVELIX.BDEService.getDokumentRequest request) {
            return base.Channel.getDokumentAsync(request);
        }
        
        public System.Threading.Tasks.Task<MELVELIX.BDEService.getDokumentResponse> getDokumentAsync(string pfad) {
            MELVELIX.BDEService.getDokumentRequest inValue = new MELVELIX.BDEService.getDokumentRequest();
            inValue.Body = new MELVELIX.BDEService.getDokumentRequestBody();
            inValue.Body.pfad = pfad;
            return ((MELVELIX.BDEService.BDEServiceSoap)(this)).getDokumentAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MELVELIX.BDEService.GetProduktivitaetPerProjResponse MELVELIX.BDEService.BDEServiceSoap.GetProduktivitaetPerProj(MELVELIX.BDEService.GetProduktivitaetPerProjRequest request) {
            return base.Channel.GetProduktivitaetPerProj(request);
        }
        
        public MELVELIX.BDEService.ArrayOfProdHolder GetProduktivitaetPerProj(int proj_id, System.Nullable<System.DateTime> begin, System.Nullable<System.DateTime> end) {
            MELVELIX.BDEService.GetProduktivitaetPerProjRequest inValue = new MELVELIX.BDEService.GetProduktivitaetPerProjRequest();
            inValue.Body = new MELVELIX.BDEService.GetProduktivitaetPerProjRequestBody();
            inValue.Body.proj_id = proj_id;
            inValue.Body.begin = begin;
            inValue.Body.end = end;
            MELVELIX.BDEService.GetProduktivitaetPerProjResponse retVal = ((MELVELIX.BDEService.BDEServiceSoap)(this)).GetProduktivitaetPerProj(inValue);
            return retVal.Body.GetProduktivitaetPerProjResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<MELVELIX.BDEService.GetProduktivitaetPerProjResponse> MELVELIX.BDEService.BDEServiceSoap.GetProduktivitaetPerProjAsync(MELVELIX.BDEService.GetProduktivitaetPerProjRequest request) {
            return base.Channel.GetProduktivitaetPerProjAsync(request);
        }
        
        public System.Threading.Tasks.Task<MELVELIX.BDEService.GetProduktivitaetPerProjResponse> GetProduktivitaetPerProjAsync(int proj_id, System.Nullable<System.DateTime> begin, System.Nullable<System.DateTime> end) {
            MELVELIX.BDEService.GetProduktivitaetPerProjRequest inValue = new MELVELIX.BDEService.GetProduktivitaetPerProjRequest();
            inValue.Body = new MELVELIX.BDEService.GetProduktivitaetPerProjRequestBody();
            inValue.Body.proj_id = proj_id;
            inValue.Body.begin = begin;
            inValue.Body.end = end;
            return ((MELVELIX.BDEService.BDEServiceSoap)(this)).GetProduktivitaetPerProjAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MELVELIX.BDEService.GetVerfuegbareMitarbeiterResponse MELVELIX.BDEService.BDEServiceSoap.GetVerfuegbareMitarbeiter(MELVELIX.BDEService.GetVerfuegbareMitarbeiterRequest request) {
            return base.Channel.GetVerfuegbareMitarbeiter(request);
        }
        
        public MELVELIX.BDEService.ArrayOfVmHolder GetVerfuegbareMitarbeiter(System.DateTime begin, System.DateTime end, System.Nullable<int> projId, int standortId) {
            MELVELIX.BDEService.GetVerfuegbareMitarbeiterRequest inValue = new MELVELIX.BDEService.GetVerfuegbareMitarbeiterRequest();
            inValue.Body = new MELVELIX.BDEService.GetVerfuegbareMitarbeiterRequestBody();
            inValue.Body.begin = begin;
            inValue.Body.end = end;
            inValue.Body.projId = projId;
            inValue.Body.standortId = standortId;
            MELVELIX.BDEService.GetVerfuegbareMitarbeiterResponse retVal = ((MELVELIX.BDEService.BDEServiceSoap)(this)).GetVerfuegbareMitarbeiter(inValue);
            return retVal.Body.GetVerfuegbareMitarbeiterResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<MELVELIX.BDEService.GetVerfuegbareMitarbeiterResponse> MELVELIX.BDEService.BDEServiceSoap.GetVerfuegbareMitarbeiterAsync(MELVELIX.BDEService.GetVerfuegbareMitarbeiterRequest request) {
            return base.Channel.GetVerfuegbareMitarbeiterAsync(request);
        }
        
        public System.Threading.Tasks.Task<MELVELIX.BDEService.GetVerfuegbareMitarbeiterResponse> GetVerfuegbareMitarbeiterAsync(System.DateTime begin, System.DateTime end, System.Nullable<int> projId, int standortId) {
            MELVELIX.BDEService.GetVerfuegbareMitarbeiterRequest inValue = new MELVELIX.BDEService.GetVerfuegbareMitarbeiterRequest();
            inValue.Body = new MELVELIX.BDEService.GetVerfuegbareMitarbeiterRequestBody();
            inValue.Body.begin = begin;
            inValue.Body.end = end;
            inValue.Body.projId = projId;
            inValue.Body.standortId = standortId;
            return ((MELVELIX.BDEService.BDEServiceSoap)(this)).GetVerfuegbareMitarbeiterAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MELVELIX.BDEService.GetVerfuegbareMitarbeiterProjleiterResponse MELVELIX.BDEService.BDEServiceSoap.GetVerfuegbareMitarbeiterProjleiter(MELVELIX.BDEService.GetVerfuegbareMitarbeiterProjleiterRequest request) {
            return base.Channel.GetVerfuegbareMitarbeiterProjleiter(request);
        }
        
        public MELVELIX.BDEService.ArrayOfVmHolder GetVerfuegbareMitarbeiterProjleiter(System.DateTime begin, System.DateTime end, System.Nullable<int> projId, int standortId, System.Nullable<int> userId) {
            MELVELIX.BDEService.GetVerfuegbareMitarbeiterProjleiterRequest inValue = new MELVELIX.BDEService.GetVerfuegbareMitarbeiterProjleiterRequest();
            inValue.Body = new MELVELIX.BDEService.GetVerfuegbareMitarbeiterProjleiterRequestBody();
            inValue.Body.begin = begin;
            inValue.Body.end = end;
            inValue.Body.projId = projId;
            inValue.Body.standortId = standortId;
            inValue.Body.userId = userId;
            MELVELIX.BDEService.GetVerfuegbareMitarbeiterProjleiterResponse retVal = ((MELVELIX.BDEService.BDEServiceSoap)(this)).GetVerfuegbareMitarbeiterProjleiter(inValue);
            return retVal.Body.GetVerfuegbareMitarbeiterProjleiterResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<MELVELIX.BDEService.GetVerfuegbareMitarbeiterProjleiterResponse> MELVELIX.BDEService.BDEServiceSoap.GetVerfuegbareMitarbeiterProjleiterAsync(MELVELIX.BDEService.GetVerfuegbareMitarbeiterProjleiterRequest request) {
            return base.Channel.GetVerfuegbareMitarbeiterProjleiterAsync(request);
        }
        
        public System.Threading.Tasks.Task<MELVELIX.BDEService.GetVerfuegbareMitarbeiterProjleiterResponse> GetVerfuegbareMitarbeiterProjleiterAsync(System.DateTime begin, System.DateTime end, System.Nullable<int> projId, int standortId, System.Nullable<int> userId) {
            MELVELIX.BDEService.GetVerfuegbareMitarbeiterProjleiterRequest inValue = new MELVELIX.BDEService.GetVerfuegbareMitarbeiterProjleiterRequest();
            inValue.Body = new MELVELIX.BDEService.GetVerfuegbareMitarbeiterProjleiterRequestBody();
            inValue.Body.begin = begin;
            inValue.Body.end = end;
            inValue.Body.projId = projId;
            inValue.Body.standortId = standortId;
            inValue.Body.userId = userId;
            return ((MELVELIX.BDEService.BDEServiceSoap)(this)).GetVerfuegbareMitarbeiterProjleiterAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MELVELIX.BDEService.GetAnwesendeMitarbeiterResponse MELVELIX.BDEService.BDEServiceSoap.GetAnwesendeMitarbeiter(MELVELIX.BDEService.GetAnwesendeMitarbeiterRequest request) {
            return base.Channel.GetAnwesendeMitarbeiter(request);
        }
        
        public MELVELIX.BDEService.ArrayOfMaHolder GetAnwesendeMitarbeiter(System.DateTime datum, int standortId) {
            MELVELIX.BDEService.GetAnwesendeMitarbeiterRequest inValue = new MELVELIX.BDEService.GetAnwesendeMitarbeiterRequest();
            inValue.Body = new MELVELIX.BDEService.GetAnwesendeMitarbeiterRequestBody();
            inValue.Body.datum = datum;
            inValue.Body.standortId = standortId;
            MELVELIX.BDEService.GetAnwesendeMitarbeiterResponse retVal = ((MELVELIX.BDEService.BDEServiceSoap)(this)).GetAnwesendeMitarbeiter(inValue);
            return retVal.Body.GetAnwesendeMitarbeiterResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<MELVELIX.BDEService.GetAnwesendeMitarbeiterResponse> MELVELIX.BDEService.BDEServiceSoap.GetAnwesendeMitarbeiterAsync(MELVELIX.BDEService.GetAnwesendeMitarbeiterRequest request) {
            return base.Channel.GetAnwesendeMitarbeiterAsync(request);
        }
        
        public System.Threading.Tasks.Task<MELVELIX.BDEService.GetAnwesendeMitarbeiterResponse> GetAnwesendeMitarbeiterAsync(System.DateTime datum, int standortId) {
            MELVELIX.BDEService.GetAnwesendeMitarbeiterRequest inValue = new MELVELIX.BDEService.GetAnwesendeMitarbeiterRequest();
            inValue.Body = new MELVELIX.BDEService.GetAnwesendeMitarbeiterRequestBody();
            inValue.Body.datum = datum;
            inValue.Body.standortId = standortId;
            return ((MELVELIX.BDEService.BDEServiceSoap)(this)).GetAnwesendeMitarbeiterAsync(inValue);
        }
    }
}
