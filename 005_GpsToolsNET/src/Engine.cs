/*
 * Runs a GPS receiver engine. A worker thread owns the serial NMEA reader and turns open, close,
 * connection, read and timeout signals into dispatch messages. Those messages are handled on the
 * worker itself, or posted through the form synchronization object and handled when it calls
 * Callback. m_data_dispatch routes each sentence by type into builders for fix, movement,
 * satellite and quality objects, which call delegates, queue messages for GetEventData, or cache
 * results in m_last_* fields. EnterLock/ExitLock guard the shared fields, objects are counted with
 * AddReference/ReleaseObject/Destroy, and port changes use a set-then-wait handshake on
 * m_confirm_serial_ev.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace GpsToolsNET
{
    /// <summary>
    /// Each callback gets the Parent pointer stored on the engine, passed through unchanged,
    /// followed by the event object; fpGeneric is used for every dispatched sentence through
    /// m_Sentence.
    /// </summary>
    unsafe delegate void fpGeneric(void* Parent, gtNmeaSentence sentence);
    unsafe delegate void fpGGA(void* Parent, gtNmeaSentence sentence);
    unsafe delegate void fpGLL(void* Parent, gtNmeaSentence sentence);
    unsafe delegate void fpRMC(void* Parent, gtNmeaSentence sentence);
    unsafe delegate void fpGpsFix(void* Parent, gtGpsFix gpsfix);
    unsafe delegate void fpMovement(void* Parent, gtMovement movement);
    unsafe delegate void fpSatellites(void* Parent, gtSatellites satellites);
    unsafe delegate void fpQuality(void* Parent, gtQuality quality);
    unsafe delegate void fpComStatus(void* Parent, gtComStatus com_status);


    partial class gtEngine : gtObject
    {
        /// <summary>
        /// Host callbacks. The GGA, GLL, RMC, generic and status invokers copy the field to a local
        /// before testing it, while the fix, movement, satellites and quality paths test the field
        /// at entry and later call the field itself.
        /// </summary>
        public fpGeneric CallbackGeneric;
        public fpGGA CallbackGGA;
        public fpGLL CallbackGLL;
        public fpRMC CallbackRMC;
        public fpGpsFix CallbackGpsFix;
        public fpMovement CallbackMovement;
        public fpSatellites CallbackSatellites;
        public fpQuality CallbackQuality;
        public fpComStatus CallbackComStatus;

        /// <summary>
        /// Opaque pointer handed back as the first argument of every callback; the code here only
        /// passes it through.
        /// </summary>
        unsafe public void* Parent;

        /// <summary>
        /// Event fetch state: with m_ef_mode on, events become gtMessage entries in m_ef_msg_list
        /// instead of delegate calls, m_ef_new_ev signals a new entry and m_ef_stop_ev wakes
        /// GetEventData for shutdown. The list and the three event objects are created together by
        /// the first SetEventFetchMode(true) and stay null until then.
        /// </summary>
        bool m_ef_mode;
        gtFifoList m_ef_msg_list;
        gtEvent m_ef_stop_ev;
        gtEvent m_ef_new_ev;
        gtEventList m_ef_event_list;

        gtNmeaSerial m_nmea_serial;
        gtNmeaParser m_nmea_parser;

        /// <summary>
        /// Cached license result; once true it is not checked again, while false is rechecked on
        /// every m_check_license call.
        /// </summary>
        bool m_license_valid;
        bool m_all_events_generic;
        /// <summary>
        /// Datum index passed into every gtGpsFix; the constructor starts it at 1.
        /// </summary>
        short m_datum_inx;
        /// <summary>
        /// Nonzero once the serial thread has confirmed an open port; Close and SetPortEnabled read
        /// it to decide whether a close handshake is needed.
        /// </summary>
        short m_port_enabled;
        /// <summary>
        /// Port number pushed into the reader by SetPortEnabled; 0 skips the direct open there, and
        /// -1 opens even with a zero baud rate.
        /// </summary>
        short m_com_port;
        int m_baud_rate;
        /// <summary>
        /// Minimum fix type a fix must reach to be cached when m_gps_fix_event is set in no-events
        /// mode.
        /// </summary>
        short m_expected_fix_type;
        /// <summary>
        /// When true, built objects are cached in m_last_* fields and signalled through the
        /// m_*_event objects instead of being delivered, interval throttling is bypassed, and
        /// m_thread_dispatch handles messages on the serial thread.
        /// </summary>
        bool m_no_events;

        /// <summary>
        /// Worker thread running m_serial_func; the end, open and close events are commands to it,
        /// and m_confirm_serial_ev is its acknowledgement back to the waiting caller.
        /// </summary>
        gtThread m_serial_thread;
        gtEvent m_end_serial_ev;
        gtEvent m_open_serial_ev;
        gtEvent m_close_serial_ev;
        gtEvent m_confirm_serial_ev;

        /// <summary>
        /// When true, messages are dispatched on the serial thread instead of being posted through
        /// m_form_sync, so callbacks run on that thread.
        /// </summary>
        bool m_multi_enabled;

        /// <summary>
        /// Carries dispatch messages to another thread; Post brings them back through Callback with
        /// this object as the caller.
        /// </summary>
        gtFormSync m_form_sync;

        /// <summary>
        /// Satellite set under construction across several sentences; it stays non-null between
        /// calls until Build reports it complete.
        /// </summary>
        gtSatellites m_build_satellites;
        /// <summary>
        /// Latest completed objects for no-events mode; each holds one engine reference and is
        /// cleared by m_release_buffered_objects.
        /// </summary>
        gtSatellites m_last_satellites;
        gtGpsFix m_last_gpsfix;
        gtMovement m_last_movement;
        gtQuality m_last_quality;
        /// <summary>
        /// Live port status; it is changed under the lock and copied before every delivery, so
        /// receivers get a copy rather than this instance.
        /// </summary>
        gtComStatus m_com_status;
        /// <summary>
        /// Optional signals set after the matching m_last_* field is replaced in no-events mode;
        /// while null the object is cached without a signal.
        /// </summary>
        gtEvent m_gps_fix_event;
        gtEvent m_movement_event;
        gtEvent m_satellites_event;
        gtEvent m_quality_event;
        /// <summary>
        /// Position from the last GGA fix and UTC from the last fix of any type; both feed the next
        /// gtGpsFix, and m_last_utc is the clock for interval throttling.
        /// </summary>
        gtPosition m_last_position;
        gtDateTime m_last_utc;
        /// <summary>
        /// Tick count of the last valid fix; 0 means no lost-fix check is pending. The serial
        /// thread compares it with gtDateTime.Ticks() after each read.
        /// </summary>
        uint m_last_fix_ticks;

        /// <summary>
        /// Per-event throttling in milliseconds: 0 delivers every event, a negative value turns the
        /// event off while events are enabled, and a positive value is divided by 1000 into whole
        /// seconds and compared with the UTC gap since the time stored in the matching m_last_*_utc
        /// field.
        /// </summary>
        int m_gpsfix_interval;
        int m_movement_interval;
        int m_quality_interval;
        int m_satellites_interval;
        gtDateTime m_last_gpsfix_utc;
        gtDateTime m_last_movement_utc;
        gtDateTime m_last_quality_utc;
        gtDateTime m_last_satellite_utc;

//======================================================================
// gtEngine

        unsafe public gtEngine()
        {
            // Stays false unless every step completes; if any step throws, the finally block calls
            // base.Destroy on the partly built object.
            bool opened = false;

            try
            {
// clear GPS callback fields

                Parent = null;

// create internal objects

                m_nmea_parser = new gtNmeaParser();
                m_nmea_serial = new gtNmeaSerial();

// clear GPS attributes

                m_port_enabled = 0;
                m_license_valid = false;
                m_all_events_generic = false;
                m_datum_inx = 1;
                m_no_events = false;
                m_com_port = 0;
                // Defaults: datum index 1, port 0 (so SetPortEnabled leaves opening to the thread)
                // and 4800 baud.
                m_baud_rate = 4800;

// clear GPS object fields

                m_last_gpsfix = null;
                m_last_movement = null;
                m_last_quality = null;
                m_last_satellites = null;
                // The status is the one cached object created up front, because m_GpsFix and the
                // serial thread call methods on it without a null check.
                m_com_status = new gtComStatus();
                m_last_fix_ticks = 0;
                m_last_utc = null;
                m_last_position = null;

// create events for COM port thread

                m_build_satellites = null;
                m_end_serial_ev = new gtEvent();
                m_close_serial_ev = new gtEvent();
                m_open_serial_ev = new gtEvent();
                m_confirm_serial_ev = new gtEvent();

// indicate no multi-threading for event callbacks

                m_multi_enabled = false;

// create and open form synchronization object

                m_form_sync = new gtFormSync();
                // Opened here and closed at the end of Close; m_thread_dispatch posts through it
                // whenever neither no-events nor multithreading is on.
                m_form_sync.Open();

// clear event objects

                m_gps_fix_event = null;
                m_movement_event = null;
                m_satellites_event = null;
                m_quality_event = null;

// clear event callbacks

                CallbackGeneric = null;
                CallbackGGA = null;
                CallbackGLL = null;
                CallbackRMC = null;
                CallbackGpsFix = null;
                CallbackMovement = null;
                CallbackSatellites = null;
                CallbackQuality = null;
                CallbackComStatus = null;

// clear event fetch fields

                m_ef_mode = false;
                m_ef_msg_list = null;
                m_ef_stop_ev = null;
                m_ef_new_ev = null;
                m_ef_event_list = null;

// clear sentence interception intervals

                m_gpsfix_interval = 0;
                m_movement_interval = 0;
                m_satellites_interval = 0;
                m_quality_interval = 0;
                m_last_gpsfix_utc = null;
                m_last_movement_utc = null;
                m_last_satellite_utc = null;
                m_last_quality_utc = null;

// open COM port thread 

                m_serial_thread = new gtThread();
                // Starts the worker, which enters Callback with the thread as caller and runs
                // m_serial_func. It comes last so every field the loop reads is already set.
                m_serial_thread.Open(this, null);
                opened = true;
            }
            finally
            {
                // Only reached with opened still false when a step above threw.
                if (!opened)
                    base.Destroy();
            }
        }


        /// <summary>
        /// Shuts down in order: asks the serial thread to close the port and waits for it, then
        /// signals the end event and closes the thread, wakes any GetEventData caller blocked on
        /// the fetch events, and closes the form sync. The port step needs a valid license, the
        /// same condition under which SetPortEnabled could have opened the port.
        /// </summary>
        public override void Close()
        {
            m_clear_err();

// check license key

            if (m_check_license() == true)
            {

// close serial port                                    

                if (m_port_enabled != 0)
                {
                    // Handshake: the thread takes the close event, leaves its read loop, releases
                    // cached objects, closes the reader and sets the confirm event; Reset readies
                    // it for the next request.
                    m_close_serial_ev.Set();
                    m_confirm_serial_ev.Wait();
                    m_confirm_serial_ev.Reset();
                    m_port_enabled = 0;
                }
            }

// close serial thread

            if (m_serial_thread.IsOpened())
            {
                // The end event sets stop in whichever loop of m_serial_func is waiting; on that
                // path the thread skips the confirm signal and returns.
                m_end_serial_ev.Set();
                m_serial_thread.Close();
            }

// close event fetch objects

            gtEvent ev = m_ef_stop_ev;
            if (ev != null)
                ev.Set();

// close form synchronization object

            m_form_sync.Close();
        }


//======================================================================
//  Symbol Setters:


        public void SetAllEventsGeneric([MarshalAs(UnmanagedType.U1)]bool v)
        {
            m_clear_err();
            // When true, m_data_dispatch skips the type-specific handlers and raises only the
            // generic sentence event.
            m_all_events_generic = v;
        }


        /// <summary>
        /// Turns the port on or off through the serial thread, only with a valid license and only
        /// when the state differs. Turning on pushes the stored port and baud rate into the reader,
        /// opens it here when both are nonzero or the port is -1, then signals the thread and waits
        /// for confirmation before marking the port enabled. For example port 3 at 4800 opens here;
        /// port 0 skips this, and the thread opens the reader when it finds it closed.
        /// </summary>
        public void SetPortEnabled([MarshalAs(UnmanagedType.U1)]bool v)
        {
            short com_port;
            int baud_rate;

            m_clear_err();

// check license key

            if (m_check_license() == true)
            {

// check state change is required

                if (v == true)
                {
                    if (m_port_enabled == 0)
                    {

// open serial port

                        m_nmea_serial.SetPort(m_com_port);
                        m_nmea_serial.SetBaudRate(m_baud_rate);
                        com_port = m_com_port;
                        baud_rate = m_baud_rate;
                        if (com_port != 0 && baud_rate != 0 || com_port == -1)
                        {
                            m_nmea_serial.Open();
                            // An open error is copied onto the engine and the method returns with
                            // the port still disabled, without signalling the thread.
                            if (m_copy_err(m_nmea_serial) != 0)
                                return;
                        }

// open serial port

                        m_open_serial_ev.Set();
                        // Blocks until the thread has handled the open event and set the confirm
                        // event; the Reset afterwards keeps the next request from passing straight
                        // through.
                        m_confirm_serial_ev.Wait();
                        m_confirm_serial_ev.Reset();
                        m_port_enabled = 1;
                    }
                }

//  new state is off - close port if required

                else
                {
                    if (m_port_enabled != 0)
                    {
                        // Same close handshake as in Close: the thread closes the reader and
                        // confirms before the flag is cleared.
                        m_close_serial_ev.Set();
                        m_confirm_serial_ev.Wait();
                        m_confirm_serial_ev.Reset();
                        m_port_enabled = 0;
                    }
                }
            }
        }


        public void SetMultiThreading([MarshalAs(UnmanagedType.U1)]bool v)
        {
            // Read on each dispatch, so it takes effect for the next message; unlike most setters
            // it does not clear the error state.
            m_multi_enabled = v;
        }


        public void SetChecksumMandatory([MarshalAs(UnmanagedType.U1)]bool v)
        {
            m_clear_err();
            // The parser and the serial reader both get the same setting.
            m_nmea_parser.SetChecksumMandatory(v);
            m_nmea_serial.SetChecksumMandatory(v);
        }


//======================================================================
//  Symbol Getters


        public short GetGpsDatum()
        {
            m_clear_err();
            return m_datum_inx;
        }


        public gtComStatus GetComStatus()
        {
            m_clear_err();
            // Copied under the lock so the caller gets a consistent snapshot while the serial
            // thread may be changing the live status.
            EnterLock();
            gtComStatus gtc = new gtComStatus(m_com_status);
            ExitLock();
            return gtc;
        }


//======================================================================
//  Utility functions

        public gtFormSync GetFormSync()
        {
            // Adds a reference on the caller's behalf, to be released by the caller; when the
            // field is null it returns null and no reference is added.
            if (m_form_sync != null)
                m_form_sync.AddReference();
            return m_form_sync;
        }



//======================================================================
//  Event Fetch

        public void SetEventFetchMode([MarshalAs(UnmanagedType.U1)]bool v)
        {
            // The fetch objects are created on the first enable and kept afterwards; disabling
            // only clears the flag, so messages already queued stay in the list. The event list
            // waits on m_ef_new_ev and m_ef_stop_ev together.
            m_clear_err();

// allocate event fetch objects if required

            if (m_ef_msg_list == null && v == true)
            {
                m_ef_msg_list = new gtFifoList();
                m_ef_stop_ev = new gtEvent();
                m_ef_new_ev = new gtEvent();
                m_ef_event_list = new gtEventList();
                m_ef_event_list.AddEvent(m_ef_new_ev);
                m_ef_event_list.AddEvent(m_ef_stop_ev);
            }
            m_ef_mode = v;
        }


        /// <summary>
        /// Blocks until a fetch message is available or the stop event is set, then writes the
        /// message ID to event_type and returns the message parameter; on stop it returns null with
        /// event_type 0. Fetch mode must have been enabled first, since the stop event and both
        /// lists are used here without null checks.
        /// </summary>
        unsafe public gtObject GetEventData(int* event_type)
        {
            bool stop = false;
            gtMessage msg = null;
            *event_type = 0;
            gtObject param = null;

// if stop has been set get out now

            if (m_ef_stop_ev.WaitTimeout(0) == false)
            {

//  first check for event before entering event loop

                EnterLock();
                // The queue is checked before waiting because one signal can stand for several
                // inserts: if two messages arrive, one call resets m_ef_new_ev and takes the
                // first, and the next call finds the second here instead of waiting.
                msg = (gtMessage)m_ef_msg_list.Get();
                ExitLock();

//  wait for an event until a message arrives or stop is set

                while (msg == null && stop == false)
                {
                    // Returns whichever listed event fired; the stop event is not reset in this
                    // method, so it keeps waking later calls.
                    gtEvent ev = m_ef_event_list.WaitTimeout(-1);

// end thread if stop event is set

                    if (m_ef_stop_ev.IsSame(ev))
                    {
                        stop = true;
                    }

// resync the thread

                    else if (m_ef_new_ev.IsSame(ev))
                    {
                        // Reset before reading the queue, so a message inserted after the read
                        // sets the event again and is picked up on the next pass.
                        m_ef_new_ev.Reset();
                        EnterLock();
                        msg = (gtMessage)m_ef_msg_list.Get();
                        ExitLock();
                    }

                    // The event handed back by the wait carries a reference that is dropped on
                    // each pass.
                    if (ev != null && ev.ReleaseObject() == 0)
                        ev.Destroy();
                }
            }

// check for a message

            if (msg != null)
            {
                *event_type = msg.GetMessageID();
                // Only the parameter goes back to the caller; the message reference is released
                // right after.
                param = msg.GetParam();

                if (msg != null && msg.ReleaseObject() == 0)
                    msg.Destroy();
            }
            return param;
        }




//======================================================================
//  Utility Functions


        override public void Callback(gtObject caller, gtObject param)
        {

// handle serial port thread

            if (m_serial_thread.IsSame(caller))
            {
                // The serial thread spends its whole life inside this call; m_serial_func returns
                // only after the end event.
                m_serial_func();
            }

// handle form synchronization object

            else if (m_form_sync.IsSame(caller))
            {
                // Messages posted by m_thread_dispatch come back here on the form sync's thread
                // and enter the same dispatcher used by the direct paths.
                m_data_dispatch((gtMessage)param);
            }
        }


//======================================================================
//  Private Functions        

        void m_ef_insert(gtObject event_data, int event_type)
        {
            // Wraps an event object in a message tagged with its NmeaEvent value, appends it to
            // the fetch queue under the lock and sets m_ef_new_ev, then drops this method's own
            // reference to the message. Does nothing unless fetch mode is on.
            gtMessage msg;

// if id event fetch mode insert an event

            if (m_ef_mode)
            {
                msg = new gtMessage();
                msg.SetMessageID(event_type);
                msg.SetParam(event_data);
                EnterLock();
                m_ef_msg_list.Insert(msg);
                ExitLock();
                // Set only after the insert, so a woken GetEventData finds the message in the
                // list.
                m_ef_new_ev.Set();
                if (msg != null && msg.ReleaseObject() == 0)
                    msg.Destroy();
            }
        }



        /// <summary>
        /// Validates through a gtLicense once per engine: success is cached, failure copies the
        /// license object's error onto the engine and returns false, and the next call checks
        /// again.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool m_check_license()
        {

// if not previously checked validate license

            if (m_license_valid == false)
            {
                gtLicense license = new gtLicense();
                byte valid = (byte)((license.LicenseKey(null) == true) ? 1 : 0);
                m_license_valid = (valid != 0) ? true : false;

                if (valid == 0)
                    m_copy_err(license);

                if (license != null && license.ReleaseObject() == 0)
                    license.Destroy();
            }

            return m_license_valid;
        }


        /// <summary>
        /// The raw GGA, GLL and RMC callbacks fire only with events enabled and go straight to the
        /// delegate, also in fetch mode, where these sentences are not queued.
        /// </summary>
        unsafe void m_GGA(gtNmeaSentence sentence)
        {

// generate event only if notifications are enabled and callback is not null

            if (m_no_events == false)
            {
                fpGGA callback = CallbackGGA;
                if (callback != null)
                    callback(Parent, sentence);
            }
        }



        unsafe void m_GLL(gtNmeaSentence sentence)
        {

// generate event only if notifications are enabled and callback is not null

            if (m_no_events == false)
            {
                fpGLL callback = CallbackGLL;
                if (callback != null)
                    callback(Parent, sentence);
            }
        }


        unsafe void m_RMC(gtNmeaSentence sentence)
        {

// generate event only if notifications are enabled and callback is not null

            if (m_no_events == false)
            {
                fpRMC callback = CallbackRMC;
                if (callback != null)
                    callback(Parent, sentence);
            }
        }

        /// <summary>
        /// Feeds GSV and GSA sentences into m_build_satellites until Build reports a complete set,
        /// then caches that set (no-events mode) or delivers it once per interval through the fetch
        /// queue or the callback, and finally drops the build reference so the next sentence starts
        /// a new set.
        /// </summary>
        unsafe void m_Satellites(gtNmeaSentence sentence)
        {
            gtDateTime curr_utc, last_utc;
            int diff;

            // With events enabled it returns before building when there is no satellites callback
            // outside fetch mode, or when the interval is negative; in no-events mode both tests
            // are false and building always goes ahead.
            if ((!m_no_events && CallbackSatellites == null && (m_ef_mode == false)) || (!m_no_events && m_satellites_interval < 0))
                return;

// allocate storage if required

            if (m_build_satellites == null)
                m_build_satellites = new gtSatellites();

// build sentence and check if ready

            if (m_build_satellites.Build(sentence) == true)
            {

// if operating in multi-threaded mode store event in non-blocking queue

                if (m_no_events)
                {
                    EnterLock();
                    if (m_satellites_event != null)
                    {
                        // The cache takes its own reference before the old cached set is released,
                        // so the set outlives the release of the build reference at the end of
                        // this method.
                        if (m_build_satellites != null)
                            m_build_satellites.AddReference();
                        if (m_last_satellites != null && m_last_satellites.ReleaseObject() == 0)
                            m_last_satellites.Destroy();
                        m_last_satellites = null;
                        m_last_satellites = m_build_satellites;
                        ExitLock();
                        m_satellites_event.Set();
                    }
                    else
                    {
                        if (m_build_satellites != null)
                            m_build_satellites.AddReference();
                        if (m_last_satellites != null && m_last_satellites.ReleaseObject() == 0)
                            m_last_satellites.Destroy();
                        m_last_satellites = null;
                        m_last_satellites = m_build_satellites;
                        ExitLock();
                    }
                }


// otherwise call callback from sentence processing thread

                else
                {
                    bool skip = false;

// check event sentence interception interval

                    EnterLock();
                    if (m_satellites_interval != 0)
                    {
                        // m_last_utc comes from the latest fix sentence, so throttling runs on
                        // receiver time; when either time is missing nothing is skipped.
                        curr_utc = m_last_utc;
                        if (curr_utc != null)
                        {
                            last_utc = m_last_satellite_utc;
                            if (last_utc != null)
                            {
                                // Arguments are (last delivered, current), as in m_Movement
                                // and m_Quality. The skip only happens when this difference
                                // is non-negative.
                                diff = gtDateTime.DiffSeconds(last_utc, curr_utc);
                                // Example: interval 3000 gives 3, so gaps of 0 to 2 seconds are
                                // skipped and 3 seconds is delivered. Intervals from 1 to 999 give
                                // 0 and skip nothing, and a negative gap is always delivered.
                                if (diff >= 0 && diff < m_satellites_interval / 1000)
                                    skip = true;
                            }
                        }
                    }
                    ExitLock();

                    if (skip == false)
                    {

// if operating in event fetch mode store a message

                        if (m_ef_mode)
                            m_ef_insert(m_build_satellites, (int)NmeaEvent.GPS_SATELLITES);

// otherwise send it to the host aplication

                        else
                            CallbackSatellites(Parent, m_build_satellites);

// update last sentence interception time

                        EnterLock();
                        // The current UTC becomes the new reference point for this interval; the
                        // extra reference keeps it alive after m_last_utc is replaced by a later
                        // fix.
                        curr_utc = m_last_utc;
                        if (curr_utc != null)
                            curr_utc.AddReference();
                        last_utc = m_last_satellite_utc;
                        if (last_utc != null && last_utc.ReleaseObject() == 0)
                            last_utc.Destroy();
                        m_last_satellite_utc = null;
                        m_last_satellite_utc = m_last_utc;
                        ExitLock();
                    }
                }

// free local object

                if (m_build_satellites != null && m_build_satellites.ReleaseObject() == 0)
                    m_build_satellites.Destroy();
                m_build_satellites = null;
            }
        }


        /// <summary>
        /// Builds a fix from a GGA, GLL or RMC sentence, advances m_last_utc, keeps the valid-fix
        /// flag in the port status up to date, then caches or delivers the fix like the other
        /// builders; GGA sentences also store the fix's position for the next fix.
        /// </summary>
        unsafe void m_GpsFix(gtNmeaSentence sentence)
        {
            gtGpsFix gpsfix;
            int fix_type;
            gtDateTime curr_utc, last_utc;
            int diff;

            // Runs only when the no-events cache, a fix delegate or fetch mode can take the
            // result.
            if ((m_no_events || CallbackGpsFix != null || (m_ef_mode == true)))
            {

// calculate position and time

                // The serial thread releases m_last_position and the m_last_* times under the lock
                // on a timeout, so they are read and swapped here under it too.
                EnterLock();
                gpsfix = new gtGpsFix(sentence, m_datum_inx, m_last_position, m_last_utc);

// update last utc

                fix_type = gpsfix.GetFixType();
                // The fix's UTC replaces m_last_utc even if the fix is later discarded, so
                // movement, quality and satellite throttling also use it.
                last_utc = m_last_utc;
                if (last_utc != null && last_utc.ReleaseObject() == 0)
                    last_utc.Destroy();
                m_last_utc = null;
                m_last_utc = gpsfix.GetUTC();
                ExitLock();

// release object if the event interval is turned off

                if (!m_no_events && m_gpsfix_interval < 0)
                {
                    // A negative interval discards the fix only after the time update, so the UTC
                    // clock keeps moving while fix events are off.
                    if (gpsfix != null && gpsfix.ReleaseObject() == 0)
                        gpsfix.Destroy();
                }

                else
                {

// if the receiver has a valid fix, maintain the last time valid fix

                    if (fix_type != 0)
                    {

// update fix in callback object, if required

                        EnterLock();
                        // Refreshing the tick count postpones the serial thread's lost-fix check.
                        m_last_fix_ticks = gtDateTime.Ticks();
                        gtComStatus com_status = m_com_status;
                        // Only a change of the valid flag raises a status event; a copy is made
                        // under the lock and handed to m_ComStatus after leaving it, so the
                        // callback runs without the lock held.
                        if (com_status.GetValidFix() == false)
                        {
                            com_status.SetValidFix(true);
                            gtComStatus com_status2 = new gtComStatus(m_com_status);
                            ExitLock();
                            m_ComStatus(com_status2);

                            if (com_status2 != null && com_status2.ReleaseObject() == 0)
                                com_status2.Destroy();
                        }
                        else
                            ExitLock();

// if events are disabled notify receiving application

                        if (m_no_events)
                        {

// only store fixes with a higher fix type than the minimum specified

                            EnterLock();
                            if (m_gps_fix_event != null)
                            {
                                // Below m_expected_fix_type the fix is neither cached nor
                                // signalled; with no event object every valid fix is cached.
                                if (fix_type >= m_expected_fix_type)
                                {
                                    if (gpsfix != null)
                                        gpsfix.AddReference();
                                    if (m_last_gpsfix != null && m_last_gpsfix.ReleaseObject() == 0)
                                        m_last_gpsfix.Destroy();
                                    m_last_gpsfix = null;
                                    m_last_gpsfix = gpsfix;
                                    ExitLock();
                                    m_gps_fix_event.Set();
                                }
                                else
                                    ExitLock();
                            }
                            else
                            {
                                if (gpsfix != null)
                                    gpsfix.AddReference();
                                if (m_last_gpsfix != null && m_last_gpsfix.ReleaseObject() == 0)
                                    m_last_gpsfix.Destroy();
                                m_last_gpsfix = null;
                                m_last_gpsfix = gpsfix;
                                ExitLock();
                            }
                        }
                        else
                        {
                            bool skip = false;

// check event sentence interception interval

                            EnterLock();
                            if (m_gpsfix_interval != 0)
                            {
                                curr_utc = m_last_utc;
                                if (curr_utc != null)
                                {
                                    last_utc = m_last_gpsfix_utc;
                                    if (last_utc != null)
                                    {
                                        // Same whole-second throttling as satellites, using
                                        // m_gpsfix_interval; for example 5000 skips fixes whose
                                        // UTC is 0 to 4 seconds after the last delivered fix.
                                        diff = gtDateTime.DiffSeconds(last_utc, curr_utc);
                                        if (diff >= 0 && diff < m_gpsfix_interval / 1000)
                                            skip = true;
                                    }
                                }
                            }
                            ExitLock();

                            if (skip == false)
                            {

// if operating in event fetch mode store a message

                                if (m_ef_mode)
                                    m_ef_insert(gpsfix, (int)NmeaEvent.GPS_GPSFIX);

// otherwise send it to the host aplication

                                else
                                    CallbackGpsFix(Parent, gpsfix);

// update last sentence interception time

                                EnterLock();
                                curr_utc = m_last_utc;
                                if (curr_utc != null)
                                    curr_utc.AddReference();
                                last_utc = m_last_gpsfix_utc;
                                if (last_utc != null && last_utc.ReleaseObject() == 0)
                                    last_utc.Destroy();
                                m_last_gpsfix_utc = null;
                                m_last_gpsfix_utc = m_last_utc;
                                ExitLock();
                            }
                        }
                    }

//  if the receiver does not have a valid fix, update fix in callback object now, if required

                    else
                    {
                        // Fix type 0 clears the valid flag once and reports that change; further
                        // invalid fixes send nothing until a valid fix sets it again.
                        EnterLock();
                        gtComStatus com_status = m_com_status;
                        if (com_status.GetValidFix() == true)
                        {
                            com_status.SetValidFix(false);
                            gtComStatus com_status2 = new gtComStatus(m_com_status);
                            ExitLock();
                            m_ComStatus(com_status2);

                            if (com_status2 != null && com_status2.ReleaseObject() == 0)
                                com_status2.Destroy();
                        }
                        else
                            ExitLock();
                    }

// store last position

                    if (sentence.GetCmd() == (int)NmeaCmd.GPGGA)
                    {
                        // Only GGA updates the stored position: the value returned by
                        // GetPositionNoCopy replaces the previous one under the lock and is fed
                        // into the next fix.
                        EnterLock();
                        if (m_last_position != null && m_last_position.ReleaseObject() == 0)
                            m_last_position.Destroy();
                        m_last_position = null;
                        m_last_position = gpsfix.GetPositionNoCopy();
                        ExitLock();
                    }

// release local link

                    if (gpsfix != null && gpsfix.ReleaseObject() == 0)
                        gpsfix.Destroy();
                }
            }
        }


        /// <summary>
        /// Builds a movement from RMC or VTG, discards it when GetValid is false, then caches or
        /// delivers it under the same rules as the fix; the local reference is dropped on every
        /// path that builds one.
        /// </summary>
        unsafe void m_Movement(gtNmeaSentence sentence)
        {
            gtMovement movement;
            gtDateTime curr_utc, last_utc;
            int diff;

            // With no cache, delegate or fetch mode there is nothing to build.
            if ((m_no_events || CallbackMovement != null || (m_ef_mode == true)) == false)
                return;

// check interval is not turned off

            if ((!m_no_events && m_movement_interval < 0))
                return;

// build event if it contains valid fields

            movement = new gtMovement(sentence);
            // An invalid movement is not delivered but is still released at the end.
            if (movement.GetValid() == true)
            {

// if operating in multi-threaded mode store event in non-blocking queue

                if (m_no_events)
                {
                    EnterLock();
                    if (m_movement_event != null)
                    {
                        if (movement != null)
                            movement.AddReference();
                        if (m_last_movement != null && m_last_movement.ReleaseObject() == 0)
                            m_last_movement.Destroy();
                        m_last_movement = null;
                        m_last_movement = movement;
                        ExitLock();
                        m_movement_event.Set();
                    }
                    else
                    {
                        if (movement != null)
                            movement.AddReference();
                        if (m_last_movement != null && m_last_movement.ReleaseObject() == 0)
                            m_last_movement.Destroy();
                        m_last_movement = null;
                        m_last_movement = movement;
                        ExitLock();
                    }
                }


// otherwise call callback from sentence processing thread

                else
                {
                    bool skip = false;

// check event sentence interception interval

                    EnterLock();
                    if (m_movement_interval != 0)
                    {
                        curr_utc = m_last_utc;
                        if (curr_utc != null)
                        {
                            last_utc = m_last_movement_utc;
                            if (last_utc != null)
                            {
                                // Example: interval 1000 gives 1, so a gap of 0 seconds is skipped
                                // and a gap of 1 second or more is delivered.
                                diff = gtDateTime.DiffSeconds(last_utc, curr_utc);
                                if (diff >= 0 && diff < m_movement_interval / 1000)
                                    skip = true;
                            }
                        }
                    }
                    ExitLock();

                    if (skip == false)
                    {

// if operating in event fetch mode store a message

                        if (m_ef_mode)
                            m_ef_insert(movement, (int)NmeaEvent.GPS_MOVEMENT);

// otherwise send it to the host aplication

                        else
                            CallbackMovement(Parent, movement);

// update last sentence interception time

                        EnterLock();
                        curr_utc = m_last_utc;
                        if (curr_utc != null)
                            curr_utc.AddReference();
                        last_utc = m_last_movement_utc;
                        if (last_utc != null && last_utc.ReleaseObject() == 0)
                            last_utc.Destroy();
                        m_last_movement_utc = null;
                        m_last_movement_utc = m_last_utc;
                        ExitLock();
                    }
                }
            }

            if (movement != null && movement.ReleaseObject() == 0)
                movement.Destroy();
        }


        /// <summary>
        /// Builds a quality object from GSA sentences with no validity check, then follows the same
        /// cache-or-deliver path as movement.
        /// </summary>
        unsafe void m_Quality(gtNmeaSentence sentence)
        {
            gtQuality quality;
            gtDateTime curr_utc, last_utc;
            int diff;

            if ((m_no_events || CallbackQuality != null || (m_ef_mode == true)) == false)
                return;

// check interval is not turned off

            if ((!m_no_events && m_quality_interval < 0))
                return;

// build quality 

            quality = new gtQuality(sentence);

// if operating in multi-threaded mode store event in non-blocking queue

            if (m_no_events)
            {
                EnterLock();
                if (m_quality_event != null)
                {
                    if (quality != null)
                        quality.AddReference();
                    if (m_last_quality != null && m_last_quality.ReleaseObject() == 0)
                        m_last_quality.Destroy();
                    m_last_quality = null;
                    m_last_quality = quality;
                    ExitLock();
                    m_quality_event.Set();
                }
                else
                {
                    if (quality != null)
                        quality.AddReference();
                    if (m_last_quality != null && m_last_quality.ReleaseObject() == 0)
                        m_last_quality.Destroy();
                    m_last_quality = null;
                    m_last_quality = quality;
                    ExitLock();
                }
            }

// otherwise call callback from sentence processing thread

            else
            {
                bool skip = false;

// check event sentence interception interval

                EnterLock();
                if (m_quality_interval != 0)
                {
                    curr_utc = m_last_utc;
                    if (curr_utc != null)
                    {
                        last_utc = m_last_quality_utc;
                        if (last_utc != null)
                        {
                            diff = gtDateTime.DiffSeconds(last_utc, curr_utc);
                            // Example: interval 10000 gives 10; with the last delivery at 12:00:05
                            // and the current fix at 12:00:12 the gap is 7, so this quality event
                            // is skipped.
                            if (diff >= 0 && diff < m_quality_interval / 1000)
                                skip = true;
                        }
                    }
                }
                ExitLock();

                if (skip == false)
                {

// if operating in event fetch mode store a message

                    if (m_ef_mode)
                        m_ef_insert(quality, (int)NmeaEvent.GPS_QUALITY);

// otherwise send it to the host aplication

                    else
                        CallbackQuality(Parent, quality);

// update last sentence interception time

                    EnterLock();
                    curr_utc = m_last_utc;
                    if (curr_utc != null)
                        curr_utc.AddReference();
                    last_utc = m_last_quality_utc;
                    if (last_utc != null && last_utc.ReleaseObject() == 0)
                        last_utc.Destroy();
                    m_last_quality_utc = null;
                    m_last_quality_utc = m_last_utc;
                    ExitLock();
                }
            }

            if (quality != null && quality.ReleaseObject() == 0)
                quality.Destroy();
        }


        /// <summary>
        /// Status changes go to the fetch queue in fetch mode and otherwise to the delegate if one
        /// is set; in no-events mode nothing is raised.
        /// </summary>
        unsafe void m_ComStatus(gtComStatus com_status)
        {

// generate event only if notifications are enabled and callback is not null

            if (m_no_events == false)
            {
                if (m_ef_mode == true)
                    m_ef_insert(com_status, (int)NmeaEvent.GPS_COM_STATUS);
                else
                {
                    fpComStatus callback = CallbackComStatus;
                    if (callback != null)
                        callback(Parent, com_status);
                }
            }
        }


        /// <summary>
        /// Every dispatched sentence ends here after any type-specific handlers, so generic
        /// consumers see all traffic.
        /// </summary>
        unsafe void m_Sentence(gtNmeaSentence sentence)
        {

// generate event only if notifications are enabled and callback is not null

            if (m_no_events == false)
            {
                if (m_ef_mode == true)
                    m_ef_insert(sentence, (int)NmeaEvent.GPS_SENTENCE);
                else
                {
                    fpGeneric callback = CallbackGeneric;
                    if (callback != null)
                        callback(Parent, sentence);
                }
            }
        }



        /// <summary>
        /// Thread body: an outer loop alternates between waiting for an open request and running
        /// the read loop until a close request, releasing cached state and closing the reader
        /// between the two; the end event leaves either phase. Connection, read and timeout events
        /// come from the reader, and all six events share one wait list.
        /// </summary>
        void m_serial_func()
        {
            gtEvent connected_event;
            gtEvent read_event;
            gtEvent timeout_event;
            gtEventList serial_event_list;

            uint curr_time;
            bool stop = false;
            bool opened;
            bool closed;

            uint last_fix_ticks;

            gtNmeaSentence sentence;
            gtEvent current_ev;


//  create event list

            serial_event_list = new gtEventList();
            // These three reader events are released when the thread exits.
            connected_event = m_nmea_serial.GetConnectedEvent();
            read_event = m_nmea_serial.GetReadEvent();
            timeout_event = m_nmea_serial.GetTimeoutEvent();
            serial_event_list.AddEvent(m_end_serial_ev);
            serial_event_list.AddEvent(connected_event);
            serial_event_list.AddEvent(read_event);
            serial_event_list.AddEvent(timeout_event);
            serial_event_list.AddEvent(m_close_serial_ev);
            serial_event_list.AddEvent(m_open_serial_ev);
            stop = false;

//  do until stop

            while (stop == false)
            {

// wait until port is open 

                opened = false;
                while (stop == false)
                {
                    current_ev = serial_event_list.Wait();

                    // Each signalled event is reset here, so a request is handled once even though
                    // all six share one list.
                    if (current_ev != null)
                        current_ev.Reset();

                    if (m_open_serial_ev.IsSame(current_ev))
                    {
                        // The reader may already be open from SetPortEnabled; otherwise it is
                        // opened here, and the confirm is set either way.
                        gtNmeaSerial serial = m_nmea_serial;
                        if (serial.IsOpened() == false)
                            serial.Open();
                        opened = true;
                        m_confirm_serial_ev.Set();
                    }
                    else if (m_end_serial_ev.IsSame(current_ev))
                    {
                        stop = true;
                    }

                    // Drops the reference that the wait returned.
                    if (current_ev != null && current_ev.ReleaseObject() == 0)
                        current_ev.Destroy();

                    if (opened == true)
                        break;
                }

//  wait for connected event, read event, timeout event and ccl event

                closed = false;
                while (stop == false)
                {
                    current_ev = serial_event_list.Wait();

                    if (current_ev != null)
                        current_ev.Reset();

                    // The end event stops the loop, but the code below still releases cached state
                    // and closes the reader before the outer loop exits.
                    if (m_end_serial_ev.IsSame(current_ev))
                        stop = true;

// shut down if required

                    if (m_close_serial_ev.IsSame(current_ev))
                        closed = true;

// --------------------------------------
// check for timeout

                    else if (timeout_event.IsSame(current_ev))
                    {
                        // A reader timeout wipes cached fixes, times, position and status, so
                        // stale data is not kept after the receiver goes quiet.
                        m_release_buffered_objects();

                        // update event time out

                        EnterLock();
                        // The release reset the status, so port and baud rate are written back
                        // before it is reported.
                        m_com_status.SetComPort((short)m_nmea_serial.GetPort());
                        m_com_status.SetBaudRate(m_nmea_serial.GetBaudRate());
                        ExitLock();

// if events are enabled send status change to receiving application

                        if (m_no_events == false)
                        {

// call event synchronization object function

                            EnterLock();
                            gtComStatus com_status = new gtComStatus(m_com_status);
                            ExitLock();
                            m_thread_dispatch(com_status, (int)gtDispatchMessageId.DISPATCH_COM_STATUS);

                            if (com_status != null && com_status.ReleaseObject() == 0)
                                com_status.Destroy();
                        }
                    }

// -------------------------------------
// check for valid nema sentences

                    else if (read_event.IsSame(current_ev))
                    {

                        // process sentences until no more available

                        sentence = m_nmea_serial.ReadSentence();

                        // Drains every buffered sentence on each read signal, since one signal can
                        // cover several sentences.
                        if (sentence != null)
                        {
                            do
                            {

// send sentence to receiving application
                                m_thread_dispatch(sentence, (int)gtDispatchMessageId.DISPATCH_NMEA_SENTENCE);

                                // The thread's own reference to each sentence is dropped after its
                                // dispatch.
                                if (sentence != null && sentence.ReleaseObject() == 0)
                                    sentence.Destroy();

                                sentence = m_nmea_serial.ReadSentence();
                            }
                            while (sentence != null);
                        }


// check elapsed time since last valid fix

                        curr_time = gtDateTime.Ticks();
                        // Example: a fix at tick 10000 and a read at tick 15000 give 5000, so the
                        // valid flag is cleared and reported. Unsigned subtraction keeps the gap
                        // right across a counter wrap, and setting the field back to 0 makes the
                        // report fire once per loss.
                        last_fix_ticks = m_last_fix_ticks;

// check ticks since last fix and time out event if required

                        if (last_fix_ticks != 0 && (curr_time - last_fix_ticks) >= 5000)
                        {
                            EnterLock();
                            // This path clears the flag without checking its previous value and
                            // dispatches the change like any other status.
                            m_com_status.SetValidFix(false);
                            gtComStatus com_status = new gtComStatus(m_com_status);
                            ExitLock();
                            m_thread_dispatch(com_status, (int)gtDispatchMessageId.DISPATCH_COM_STATUS);
                            if (com_status != null && com_status.ReleaseObject() == 0)
                                com_status.Destroy();

                            m_last_fix_ticks = 0;
                        }
                    }

// -------------------------------------
// check for connected thread

                    else if (connected_event.IsSame(current_ev))
                    {

                        // update com port status

                        EnterLock();
                        // A connection marks NMEA as valid and records the port settings before
                        // they are reported.
                        m_com_status.SetComPort((short)m_nmea_serial.GetPort());
                        m_com_status.SetBaudRate(m_nmea_serial.GetBaudRate());
                        m_com_status.SetValidNmea(true);
                        ExitLock();

// if events are enabled send status change to receiving application

                        if (m_no_events == false)
                        {

// call event synchronization object function

                            EnterLock();
                            gtComStatus com_status = new gtComStatus(m_com_status);
                            ExitLock();
                            m_thread_dispatch(com_status, (int)gtDispatchMessageId.DISPATCH_COM_STATUS);

                            if (com_status != null && com_status.ReleaseObject() == 0)
                                com_status.Destroy();
                        }
                    }

// ---------------
// release link

                    if (current_ev != null && current_ev.ReleaseObject() == 0)
                        current_ev.Destroy();

                    // After a close request the read loop ends and the outer loop waits for the
                    // next open.
                    if (closed == true)
                        break;
                }

// release all objects related to port while it is closed

                m_release_buffered_objects();
                // Cached objects are cleared and the reader is closed after both close and end;
                // only a close request is confirmed, so on end the thread returns without setting
                // m_confirm_serial_ev, which is why Close finishes the close handshake before
                // signalling end.
                m_nmea_serial.Close();

// notify close call that operation has finished

                if (stop == false)
                    m_confirm_serial_ev.Set();
            }

// release local links

            if (serial_event_list != null && serial_event_list.ReleaseObject() == 0)
                serial_event_list.Destroy();

            if (connected_event != null && connected_event.ReleaseObject() == 0)
                connected_event.Destroy();

            if (read_event != null && read_event.ReleaseObject() == 0)
                read_event.Destroy();

            if (timeout_event != null && timeout_event.ReleaseObject() == 0)
                timeout_event.Destroy();
        }



//======================================================================
//  Event synchronization

        void m_thread_dispatch(gtObject obj, int message_id)
        {
            // Wraps an object in a message with a dispatch ID and forwards it; this method's own
            // message reference is dropped afterwards.
            gtMessage msg = new gtMessage();
            msg.SetParam(obj);
            msg.SetMessageID(message_id);
            m_thread_dispatch(msg);

            if (msg != null && msg.ReleaseObject() == 0)
                msg.Destroy();
        }


        /// <summary>
        /// Picks where a message is handled: right away on the calling serial thread in no-events
        /// or multithreaded mode, otherwise through Post on the form sync, which returns the
        /// message to Callback.
        /// </summary>
        void m_thread_dispatch(gtMessage msg)
        {

// with events disabled dispatch data immediately

            if (m_no_events == true)
                m_data_dispatch(msg);

// multi-thread calls generate immediate event callback

            else if (m_multi_enabled == true)
            {
                m_data_dispatch(msg);
            }

// all other call use form thread                        

            else
            {

// send to data dispatch only if not shutting down

                gtFormSync form_sync = m_form_sync;
                // A null form sync drops the message instead of posting it.
                if (form_sync != null)
                    form_sync.Post(this, form_sync, msg);
            }
        }



        /// <summary>
        /// Unwraps a sentence or a status from the message by its ID (any other ID does nothing),
        /// routes it to the matching handlers, then releases the unwrapped object.
        /// </summary>
        void m_data_dispatch(gtMessage msg)
        {
            gtNmeaSentence sentence = null;
            gtComStatus com_status = null;

            if (msg != null)
            {
                switch (msg.GetMessageID())
                {
                    case (int)gtDispatchMessageId.DISPATCH_NMEA_SENTENCE:
                        sentence = (gtNmeaSentence)msg.GetParam();
                        break;

                    case (int)gtDispatchMessageId.DISPATCH_COM_STATUS:
                        com_status = (gtComStatus)msg.GetParam();
                        break;
                }

// if receicing sentence dispatch message

                if (sentence != null)
                {

// if all events are generic, dispatch a generic sentence event only

                    if (m_all_events_generic == false)
                    {

// dispatch event based on sentence type number

                        switch (sentence.GetCmd())
                        {
                            // One RMC sentence feeds three handlers: the raw callback, the fix and
                            // the movement.
                            case (int)NmeaCmd.GPRMC:
                                m_RMC(sentence);
                                m_GpsFix(sentence);
                                m_Movement(sentence);
                                break;

                            case (int)NmeaCmd.GPGLL:
                                m_GLL(sentence);
                                m_GpsFix(sentence);
                                break;

                            case (int)NmeaCmd.GPGGA:
                                m_GGA(sentence);
                                m_GpsFix(sentence);
                                break;

                            case (int)NmeaCmd.GPGSV:
                                m_Satellites(sentence);
                                break;

                            // GSA feeds quality and also the satellite set being built from GSV
                            // sentences.
                            case (int)NmeaCmd.GPGSA:
                                m_Quality(sentence);
                                m_Satellites(sentence);
                                break;

                            case (int)NmeaCmd.GPVTG:
                                m_Movement(sentence);
                                break;
                        }
                    }

// generate a generic sentence event 

                    m_Sentence(sentence);
                }

// if receiving port status dispatch message

                else if (com_status != null)
                {
                    m_ComStatus(com_status);
                }

// release message received by message queue

                if (sentence != null && sentence.ReleaseObject() == 0)
                    sentence.Destroy();

                // The unwrapped sentence or status is released here after all handlers ran.
                if (com_status != null && com_status.ReleaseObject() == 0)
                    com_status.Destroy();
            }
        }


        /// <summary>
        /// Under one lock, releases every cached fix, movement, satellite and quality object,
        /// resets the status, clears the fix tick, UTC and position, closes the fetch queue and
        /// forgets all interval reference times, so throttling starts afresh in the next session.
        /// Called on reader timeout and when the read loop ends.
        /// </summary>
        void m_release_buffered_objects()
        {
            EnterLock();

// release cached objects

            if (m_last_gpsfix != null && m_last_gpsfix.ReleaseObject() == 0)
                m_last_gpsfix.Destroy();
            m_last_gpsfix = null;

            if (m_last_movement != null && m_last_movement.ReleaseObject() == 0)
                m_last_movement.Destroy();
            m_last_movement = null;

            if (m_last_satellites != null && m_last_satellites.ReleaseObject() == 0)
                m_last_satellites.Destroy();
            m_last_satellites = null;

            if (m_last_quality != null && m_last_quality.ReleaseObject() == 0)
                m_last_quality.Destroy();
            m_last_quality = null;

            m_com_status.Close();
            // Zero turns off the lost-fix check until the next valid fix.
            m_last_fix_ticks = 0;

            if (m_last_utc != null && m_last_utc.ReleaseObject() == 0)
                m_last_utc.Destroy();
            m_last_utc = null;

            gtPosition position = m_last_position;
            if (position != null && position.ReleaseObject() == 0)
                position.Destroy();
            m_last_position = null;

            // The fetch queue exists, and is closed, only if fetch mode was enabled.
            gtFifoList event_fetch_list = m_ef_msg_list;
            if (event_fetch_list != null)
                event_fetch_list.Close();

            if (m_last_gpsfix_utc != null && m_last_gpsfix_utc.ReleaseObject() == 0)
                m_last_gpsfix_utc.Destroy();
            m_last_gpsfix_utc = null;

            if (m_last_movement_utc != null && m_last_movement_utc.ReleaseObject() == 0)
                m_last_movement_utc.Destroy();
            m_last_movement_utc = null;

            if (m_last_satellite_utc != null && m_last_satellite_utc.ReleaseObject() == 0)
                m_last_satellite_utc.Destroy();
            m_last_satellite_utc = null;

            if (m_last_quality_utc != null && m_last_quality_utc.ReleaseObject() == 0)
                m_last_quality_utc.Destroy();
            m_last_quality_utc = null;

            ExitLock();
        }


        /// <summary>
        /// Hides the base Destroy: it suppresses GC finalization of this instance and then runs its
        /// Finalize method right away by invoking it through reflection.
        /// </summary>
        new public void Destroy()
        {
            GC.SuppressFinalize(this);

            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
        }     
    }

}
