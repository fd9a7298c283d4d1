/*
 * Runs a short step-by-step questionnaire in Unity's immediate-mode GUI. Each DoGUI call draws
 * only the screen for the current internalState, and Continue buttons move it forward through
 * start, age, gender, occupation and primary hobby to a closing screen. Answers live in fields
 * between frames, because nothing drawn by GUI calls persists on its own. Leaving the hobby screen
 * calls WriteData once, which packs the answers into a DataLog, serializes it to JSON and hands it
 * to a sending coroutine. The closing screen then loads a test scene chosen from MCP.userInfo and
 * MCP.isJunior.
 */
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using Insight_Launcher;
using LitJson;

namespace Insight_Launcher{
    public class InsightQuestionaire : InsightBase{
	    /// <summary>
	    /// Gender answers. The gender screen keeps at most one of the two true, and its Continue
	    /// button appears only once one of them is set.
	    /// </summary>
	    private bool female = false;
	    private bool male = false;
	    /// <summary>
	    /// Index into occupation of the row ticked most recently. It stays 0 until a row is ticked,
	    /// so WriteData pairs it with check to tell a real choice from the default.
	    /// </summary>
	    private int selectedOccupation = 0;
	    /// <summary>
	    /// Tick state for each occupation row, indexed like occupation. Its fixed length must be at
	    /// least occupation.Length, or the drawing loop throws IndexOutOfRangeException.
	    /// </summary>
	    private bool[] check = new bool[383];
	    /// <summary>
	    /// Scroll offset of the occupation list. It is fed back into BeginScrollView each frame so
	    /// the scroll position survives redraws.
	    /// </summary>
	    private Vector2 occuScroll;
        /// <summary>
        /// This field is not initialized, so it starts at the enum's default value 0, which is
        /// InternalState.start. Renumbering the enum would change which screen is shown first.
        /// </summary>
        private InternalState internalState;
	
	    /// <summary>
	    /// Display labels for the occupation screen. An entry's index is what check and
	    /// selectedOccupation store, and its text is what WriteData sends.
	    /// </summary>
	    private readonly string[] occupation = 
	    {	"Account Collector",
		    "Accountant",
		    "Accounting Clerk",
		    "Actors",
		    "Actuaries",
		    "Administrative Assistant",
		    "Admin Services Manager",
		    "Admin Support Worker Supervisor or Manager",
		    "Advertising Manager",
		    "Aerospace Engineer",
		    "Agricultural Engineer",
		    "Agricultural Scientist",
		    "Agricultural Worker",
		    "Air Traffic Controller",
		    "Aircraft / Avionics Equipment Mechanic or Technician",
		    "Aircraft Pilots",
		    "Animal Care and Service Worker",
		    "Announcer",
		    "Apparel Careers",
		    "Appraisers and Assessors of Real Estate",
		    "Architect",
		    "Archivist",
		    "Artists and Related Careers",
		    "Assembler",
		    "Astronomer",
		    "Athlete",
		    "Athletic Trainer",
		    "Atmospheric Scientist",
		    "Audio and Video Technician",
		    "Audiologist",
		    "Auditing Clerk",
		    "Auditor",
		    "Automated Teller Repairer",
		    "Automotive Body and Related Repairer",
		    "Automotive Service Technician or Mechanic",
		    "Baking and Pastry Chef",
		    "Barber",
		    "Bill Collector",
		    "Billing Clerk",
		    "Biological Scientist",
		    "Biomedical Engineer",
		    "Boiler Operator",
		    "Boilermaker",
		    "Bookbinder or Bindery Worker",
		    "Bookkeeping Clerk",
		    "Brickmasons, Blockmasons, Stonemasons",
		    "Broadcast Engineering Technician",
		    "Brokerage Clerk",
		    "Budget Analyst",
		    "Building Cleaning Worker",
		    "Bus Driver",
		    "Buyer",
		    "Cardiovascular Technologist or Technician",
		    "Cargo Agent",
		    "Carpenter",
		    "Carpet Floor and Tile Installer or Finisher",
		    "Cartographer",
		    "Cashier",
		    "Cement Mason, Concrete Finisher, Paver",
		    "Chefs Cooks and Food Preparation Workers",
		    "Chemical Engineer",
		    "Chemist",
		    "Childcare Worker",
		    "Chiropractor",
		    "Choreographer",
		    "Civil Engineer",
		    "Claims Adjusters Appraisers Examiners / Investigators",
		    "Clergy",
		    "Clinical Laboratory Technologist or Technician",  		   
		    "Clinical psychologist",
            "Coach",
            "Coin Vending and Amusement Machine Servicer / Repairer",
			"Commercial and Industrial Designer",
			"Communications Equipment Operator",
			"Community Association Manager",
			"Computer Control Programmer or Operator",
			"Computer Hardware Engineer",
			"Computer Manager",
			"Computer Operator",
			"Computer Programmer",
			"Computer Repairer",
			"Computer Scientist",
			"Computer Software Engineer",
			"Computer Support Specialist / Systems Administrator",
			"Computer Systems Analyst",
			"Conservation Scientist",
			"Construction and Building Inspector",
			"Construction Equipment Operator",
			"Construction Laborer",
			"Construction Manager",
			"Correctional Officer",
			"Correctional Treatment Specialist",
			"Correspondent",
			"Cosmetologist",
			"Cost Estimator",
			"Counselor",
			"Counter and Rental Clerk",
			"Courier",
            "Court Reporter",
			"Credit Authorizers Checkers and Clerks",
			"Curator",
			"Customer Service Representative",
			"Dancer",
			"Data Entry",			
			"Database Administrator",
			"Demonstrator",
			"Dental Assistant",
			"Dental Hygienist",
			"Dental Laboratory Technician",
			"Dentist",
			"Desktop Publisher",
			"Diagnostic Medical Sonographer",
			"Diesel Service Technician or Mechanic",
			"Dietitian",
			"Director",
			"Dispatcher",
            "Drafter",
            "Drywall Installers Ceiling Tile Installers and Tapers",
            "Economist",
            "Education Administrator",
            "Electrical or Electronics Engineer",
            "Electrical or Electronics Installer or Repairer",
            "Electrician",
            "Electronic Home Entertainment Installer or Repairer",
            "Elevator Installers and Repairers",
            "Emergency Medical Technician",
            "Engineering Manager",
            "Engineering Technician",
            "Engineer",
            "Environmental Engineer",
            "Environmental Scientist",
            "Fabricator",
            "Farmer, Rancher or Agricultural Manager",
            "Fashion Designer",
			"File Clerk",		
			"Film and Video Editors",
			"Financial Analyst",
			"Financial Manager",
			"Financial Services Sales Agent",
			"Firefighting Occupation",
			"Fishers and Fishing Vessel Operator",
			"Fitness Worker",
			"Flight Attendant",
			"Flight Engineer",
			"Floral Designer",
			"Food and Beverage Serving",
			"Food Processing Occupation",
			"Food Scientist",
			"Food Service Manager",
			"Forensic Science Technician",
			"Forest Conservation, or Logging Worker",
			"Forester",
			"Freight Agent",
			"Funeral Director",
			"Furnishings Career",
			"Gaming Cage Worker",
			"Gaming Services Occupation",
			"Gaming Surveillance Officer",
			"Geological Engineer",
			"Geoscientist",
			"Glazier",
			"Graphic Designer",
			"Grounds Maintenance Worker",
			"Hazardous Materials Removal Worker",
			"Health and Safety Engineer",
			"Health Information Technician",
			"Health Services Manager",
			"Heating Air-Con and Refrigeration Mechanic / Installer",
			"Heavy Vehicle Service Technician or Mechanic",
			"Home Appliance Repairer",
			"Home Care Aides",
			"Home Health Aides",
			"Hotel Motel and Resort Desk Clerk",
			"Human Resources Assistant",
			"Human Resources Manager or Specialist",
			"Human Service Assistant",
			"Hydrologist",
            "Industrial Engineer",
			"Industrial Machinery Mechanic or Maintenance Worker",
			"Industrial Production Manager",
			"Information Clerk",
			"Information Processing Worker",
			"Information Systems Manager",
			"Inspectors Testers Sorters Samplers and Weighers",
			"Instructional Coordinator",
			"Insulation Worker",
			"Insurance Sales Agent",
			"Insurance Underwriter",
            "Interior Designer",
            "Interpreter",
            "Interviewer",
            "Investigator",
            "Jewelers and Precious Stone and Metal Worker",
			"Judges Magistrates, and Other Judicial Workers",
			"Labor Relations Specialist or Manager",
			"Landscape Architect",
            "Lawyer",
            "Legal Assistant",
            "Librarian",
            "Library Assistant",
            "Library Technician",
            "Licensed Practical or Licensed Vocational Nurse",
            "Line Installer or Repairer",
            "Loan Officer or Counselor",
            "Locksmith",
			"Lodging Manager",
			"Machine Operator",
			"Machine Setter, Operator, or Tenders-Metal and Plastic",
			"Machinist",
			"Maintenance or Repair Worker, General",
			"Management Analyst",
			"Manufacturing Engineer",
			"Marine Mechanic",
			"Market Researcher",
			"Marketing Manager",
			"Marriage and Family Therapist",
			"Massage Therapist",
			"Material Moving Occupation",
			"Materials Engineer",
			"Materials Scientist",
			"Mathematician",
			"Medical Assistant",
			"Medical Billing and Coding",
			"Medical Laboratory Technician",
			"Medical Records Technician",
			"Medical Scientist",
			"Medical Services Manager",
			"Medical Transcriptionist",
			"Meeting and Convention Planner",
			"Mental Health and Sustance Abuse",
			"Messenger",
			"Meter Reader Utilities",
			"Millwright",
			"Mining Engineer",
			"Mining Safety Engineer",
			"Mobile Equipment Service Technician or Mechanic",
			"Model",
			"Mortician",
			"Motorcycle Mechanic",
			"Museum Technician",
			"Musician",
			"Nail Technician",
			"Natural Science Manager",
			"Network and Communications Analyst",
			"News Analyst",
			"Nuclear Engineer",
			"Nuclear Medicine Technologist",
            "Nurse",
            "Nursing Aides",
            "Nutritionist",
			"Occupational Health and Safety Specialists and Technicians",
			"Occupational Therapis Assistant and Aides",
			"Occupational Therapist",
			"Office Clerk",
			"Office Machine Repairer",
			"Office Support Worker Supervisors and Managers",
			"Operations Research Analyst",
			"Ophthalmic Laboratory Technician",
			"Opticians Dispensing",
			"Optometrist",
			"Order Clerk",
			"Painters or Paperhanger",
			"Painting or Coating Worker",
			"Paralegal",
			"Paramedic",
			"Payroll Clerk",
			"Personal Aides",
			"Personal Appearance Worker",
			"Personal Financial Advisor",
			"Pest Control Worker",
			"Petroleum Engineer",
			"Pharmacist",
			"Pharmacy Aides",
			"Pharmacy Technician",
			"Photogrammetrist",
			"Photographer",
			"Photo Process Worker or Photo Machine Operator",
			"Physical Therapist Assistants and Aides",
            "Physical Therapist",
            "Physicians Assistant",
			"Physician",
			"Pipelayers Plumbers Pipefitters and Steamfitters",
			"Plasterer or Stucco Mason",
			"Podiatrist",
			"Police or Detective",
			"Postal Service Worker",
			"Posting Clerk",
			"Power Plant Operators Distributors and Dispatchers",
			"Precision Instrument and Equipment Repairer",
			"Prepress Technicians and Worker",
			"Printing Machine Operator",
			"Private Detective",
			"Probation Officer",
			"Procurement Clerk",
			"Producer",
			"Product Promoter",
			"Production Planning and Expediting Clerk",
			"Promotions Manager",
			"Property Manager",
			"Protestant Minister",
			"Psychiatric Aides",
			"Psychologist",
			"Public Relations Manager",
			"Public Relations Specialist",
			"Purchasing Manager or Purchasing Agent",
            "Rabbi",
            "Radiation Therapist",
            "Radio Equipment Installer or Repairer",
            "Radio Operator",
			"Radiology Technician",
			"Radiologic Technologist or Technician",
			"Rail Transportation Occupation",
			"Real Estate Broker or Sales Agent",
			"Real Estate Manager",
			"Receptionist",
			"Record Clerk",
			"Recreation Worker",
			"Recreational Therapist",
			"Registered Nurse",
			"Reporter",
			"Reservation and Transportation Ticket Agent",
			"Respiratory Therapist",
            "Retail Salesperson",
            "Roman Catholic Priest",
            "Roofer",
            "Sales Engineer",
            "Sales Manager",
            "Sales Representative, Wholesale and Manufacturing",
			"Sales Worker Supervisor",
			"Science Technician",
			"Secretary",
			"Securities and Commodities Sales Agent",
			"Security Guard",
			"Semiconductor Processor",
            "Singer",
            "Sheet Metal Worker",
			"Shipping Receiving, and Traffic Clerk",
			"Small Engine Mechanic",
			"Social Scientists Other",
			"Social Service Assistant",
			"Social Worker",
			"Sound Engineering Technician",
			"Speech-Language Pathologist",
			"Stationary Engineer",
			"Statistician",
            "Stock Clerk or Order Filler",
            "Structural and Reinforcing Iron and Metal Worker",
            "Surgeon",
			"Surgical Technologist",
			"Survey Researcher",
			"Surveyors and Surveying Technician",
			"Systems Analyst",
			"Tax Examiners Collectors and Revenue Agent",
			"Taxi Driver or Chauffeurs",
			"Teacher Assistant",
			"Teachers-Adult Literacy and Remedial and Self-Enrichment Education",
			"Teachers-Postsecondary",
			"Teachers-Preschool Kindergarten Elementary Middle and Secondary",
			"Teachers-Self-Enrichment Education",
			"Teachers-Special Education",
			"Telecommunications Equipment Installer or Repairer",
			"Television Video and Motion Picture Camera Operator or Editor",
			"Teller",
			"Textile Careers",
			"Timekeeping Clerk",
			"Tool and Die Maker",
			"Top Executive",
			"Training Specialist or Manager",
			"Translator",
			"Travel Agent",
			"Travel Clerk",            
			"Truck Driver or Driver/Sales Worker",
			"Ultrasound Technician",
			"Umpire",
			"Urban and Regional Planner",
			"Veterinarian",
			"Veterinary Technologist or Technician",
			"Water and Liquid Waste Treatment Plant and System Operator",
			"Water Transportation Occupations",
			"Weighers Measurers Checkers and Samplers Recordkeeping",
			"Welding Soldering or Brazing Worker",
			"Woodworker",
            "Writer or Editor"
	    };
	
	    /// <summary>
	    /// Raw text from the age and hobby fields, kept across frames. Neither is checked or
	    /// trimmed before WriteData sends it, so an empty or non-numeric age is sent exactly as
	    /// typed.
	    /// </summary>
	    private string ageToEdit = string.Empty;
        private string primaryHobbyToEdit = string.Empty;
	
	    // Use this for initialization
	    private void Start () {
		    // Init is inherited. Unity calls Start once, before the component's first frame
		    // update, so Init runs once per instance.
		    Init();
	    }

        /// <summary>
        /// Draws the current step and handles its button in the same call, as immediate-mode GUI
        /// does. GUI.Button returns true on the frame it is clicked, and changing internalState
        /// then makes the next call draw the next step. All rectangles are fractions of
        /// Screen.width and Screen.height, so the layout scales with the window.
        /// </summary>
        public override void DoGUI(){
		    // Load skin
        GUI.skin = skin;
        // This sets the font size on the shared skin's label style. It therefore affects every
        // label drawn with this skin from here on, not just the labels on these screens.
        GUI.skin.label.fontSize = 20;

        switch (internalState) {

            case InternalState.start:
                GUI.Box(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f), " Please answer the following questions. ", "InsightBorder");
                if (GUI.Button(new Rect(Screen.width * 0.25f, Screen.height * 0.75f, Screen.width * 0.5f, Screen.height * 0.125f), " Continue ", "LightBlueButton")){
                    // The screens run in the order start, age, gender, occupation, primaryHobby,
                    // finished. That is not the numeric order of the enum values, so the values
                    // must not be used to step forward.
                    internalState = InternalState.age;
                }
                break;

            case InternalState.age:

                GUI.Box (new Rect (Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f), string.Empty, "InsightBorder");
                GUI.Label (new Rect (Screen.width * 0.25f, Screen.height * 0.3f, Screen.width * 0.5f, Screen.height * 0.1f), " Please enter your age. ");

                // TextField returns the edited text, and assigning it back is what keeps the typed
                // characters from one frame to the next.
                ageToEdit = GUI.TextField (new Rect (Screen.width * 0.45f, Screen.height * 0.45f, Screen.width * 0.1f, Screen.height * 0.1f), ageToEdit, "InsightBorder");

                // Continue is not gated on any input, so the age can be left empty.
                if (GUI.Button (new Rect (Screen.width * 0.25f, Screen.height * 0.75f, Screen.width * 0.5f, Screen.height * 0.125f), " Continue ","LightBlueButton")) {
                    internalState = InternalState.gender;
				}
                break;

            case InternalState.gender:
                GUI.Box (new Rect (Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f), string.Empty, "InsightBorder");

                GUI.Label (new Rect (Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.1f), " Please select your gender. ");

                // The assignment inside the condition stores the toggle's new value and tests it
                // in one step. If Female is on, male is cleared before the Male toggle is drawn.
                // Clicking Male then sets male and clears female, so after either click only one
                // stays set. Clicking the ticked one turns both off.
                if (female = GUI.Toggle(new Rect(Screen.width * 0.35f, Screen.height * 0.4f, Screen.width * 0.3f, Screen.height * 0.15f), female, "Female", "InsightToggle")) 
                {
                    male = false;
                }

                if (male = GUI.Toggle(new Rect(Screen.width * 0.35f, Screen.height * 0.55f, Screen.width * 0.3f, Screen.height * 0.15f), male, "Male", "InsightToggle")) 
                {
                    female = false;
                }

                // Continue is drawn only when a gender is set. This is why WriteData can treat
                // male being false as female.
                if (male || female) {
                    if (GUI.Button(new Rect(Screen.width * 0.25f, Screen.height * 0.75f, Screen.width * 0.5f, Screen.height * 0.125f), " Continue ", "LightBlueButton"))
                    {
                        internalState = InternalState.occupation;
                    }
                }
                break;

            case InternalState.occupation:

                GUI.Box (new Rect (Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f), string.Empty, "InsightBorder");

                GUI.Label (new Rect (Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.1f), " Please select your Occupation. ");

                // The content rect is a fixed 383 rows high, each row taking 0.1 of the screen
                // height to match the pos step below. For example, a 1000-pixel-high screen gives
                // 38,300 pixels of scrollable content.
                occuScroll = GUI.BeginScrollView(new Rect(Screen.width * 0.275f, Screen.height * 0.35f, Screen.width * 0.475f, Screen.height * 0.4f), occuScroll, new Rect(0,0, Screen.width * 0.44f, 383f * (Screen.height * 0.1f)));

                float pos = 0;

                for (int i = 0; i < occupation.Length; i++) {
                    // Works like the gender toggles: when row i reads ticked, every other row is
                    // cleared and selectedOccupation becomes i. Unticking row i clears only
                    // check[i] and leaves selectedOccupation pointing at it.
                    if( check[i] = GUI.Toggle(new Rect(0, pos, Screen.width * 0.45f, Screen.height * 0.125f), check[i], occupation[i], "InsightToggle") )
                    {
                        selectedOccupation = i;
                        for (int j = 0; j < occupation.Length; j++) 
                        {
                            if( j != i ){
                                check[j] = false;
                            }
                        }
                    }
                    // Each row sits 0.1 of the screen height below the one before. Positions are
                    // in the scroll view's own coordinates, which start at 0.
                    pos += Screen.height * 0.1f;
                }
                GUI.EndScrollView();

                // Continue works with or without a ticked occupation. When none is ticked,
                // WriteData sends an empty occupation.
                if (GUI.Button (new Rect (Screen.width * 0.25f, Screen.height * 0.75f, Screen.width * 0.5f, Screen.height * 0.125f), " Continue ","LightBlueButton")) {
                    internalState = InternalState.primaryHobby;
                }
                break;

            case InternalState.primaryHobby:
                GUI.Box (new Rect (Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f), string.Empty, "InsightBorder");

                GUI.Label (new Rect (Screen.width * 0.25f, Screen.height * 0.3f, Screen.width * 0.5f, Screen.height * 0.1f), " Please enter your primary hobby. ");

                primaryHobbyToEdit = GUI.TextField (new Rect (Screen.width * 0.35f, Screen.height * 0.4f, Screen.width * 0.3f, Screen.height * 0.1f), primaryHobbyToEdit, "InsightBorder");

                if (GUI.Button (new Rect (Screen.width * 0.25f, Screen.height * 0.75f, Screen.width * 0.5f, Screen.height * 0.125f), " Continue ", "LightBlueButton")) {
                    // WriteData runs only on the frame of the click, before the state changes. The
                    // answers are therefore sent once per pass through the questionnaire.
                    WriteData ();
                    internalState = InternalState.finished;
                }
                break;

            case InternalState.finished:
                
                GUI.Box (new Rect (Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f), " Thank you for taking the time to answer the questions. The tests will begin now. ", "InsightBorder");

                // Insight_Launcher_Jr is loaded only when MCP.userInfo is not null and
                // MCP.isJunior is true. Every other case loads Insight_Launcher.
                if( GUI.Button (new Rect (Screen.width * 0.25f, Screen.height * 0.75f, Screen.width * 0.5f, Screen.height * 0.1f), " Begin tests ", "LightBlueButton")) {
                    if( MCP.userInfo != null )
                    {
                        if( MCP.isJunior){
                            Application.LoadLevel("Insight_Launcher_Jr");
                        }
                        else{
                            Application.LoadLevel("Insight_Launcher");
                        }
                    }else{
                        Application.LoadLevel("Insight_Launcher");
                    }
                }
                break;
        }
	}

    /// <summary>
    /// Class for logging information gained from this component.
    /// </summary>
    private class DataLog {
        /// <summary>
        /// JsonMapper.ToJson serializes these public fields, so their names become the keys of the
        /// JSON that is sent.
        /// </summary>
        public string gender;
        public string age;
        public string occupation;
        public string primaryHobby;
    }

	/// <summary>
	/// Builds the record from the current field values, serializes it to a JSON string and starts
	/// the send as a coroutine on this component. The method returns before sending finishes. It
	/// only reads state, so calling it again sends another record.
	/// </summary>
	public void WriteData(){

		DataLog dataLog =  new DataLog();
		// Gender is stored as either "male" or "female". Any state with male false, including
		// neither ticked, becomes "female". The gender screen's Continue guard keeps the
		// neither-ticked case out of the normal flow.
		if(male){ 
			dataLog.gender = "male"; 
		}else{ 
			dataLog.gender = "female"; 
		}

		dataLog.age = ageToEdit;
		// selectedOccupation is always a valid index here, since it is set only from the loop over
		// occupation or left at 0. When its row is not ticked, no occupation was chosen.
		dataLog.occupation = check[selectedOccupation] ? occupation[selectedOccupation] : string.Empty;
        dataLog.primaryHobby = primaryHobbyToEdit;

		// global:: is needed because the enclosing namespace and the class holding StartSendData
		// share the name Insight_Launcher. The fixed name "BetaQuestions" and Constants.version
		// are passed along with the JSON.
		StartCoroutine(global::Insight_Launcher.Insight_Launcher.StartSendData (JsonMapper.ToJson (dataLog), "BetaQuestions", Constants.version));
	}

    /// <summary>
    /// Version string sent with each record. Because it is a const, assemblies compiled against it
    /// keep their own copy of the value until they are rebuilt.
    /// </summary>
    public static class Constants {
        public const string version = "0.6";
    }

    /// <summary>
    /// Steps of the questionnaire. DoGUI has a case for each of these values, and a value without a
    /// case would draw nothing.
    /// </summary>
    private enum InternalState {
        start = 0,
        gender = 1,
        age = 2,
        occupation = 3,
        primaryHobby = 4,
        finished = 5
    }
}
}
