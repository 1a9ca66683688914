/*
 * Runs a screen flow as a state machine that never finishes by itself. Each private runner calls
 * an abstract hook with a fresh state object, awaits that object's result, and then uses the
 * result's Match to choose the next runner through Continue, which overwrites the shared
 * stateRunner field. Run keeps invoking whatever stateRunner holds until the token from the shared
 * cts source is canceled. RunFromStart and RunFromPushNotification replace cts, set the first
 * runner and start Run, and a hook can end the flow with Stop. A subclass that implements a hook
 * must complete the state it receives with a CompleteWith call, or the loop waits until
 * cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Misalio.Views;
using Services;
namespace Misalio.Storyboards;
/// <summary>
/// Subclasses supply only the hooks, and this base class owns every transition between them. To
/// change where a result leads, edit the Match call in that step's runner here, not the hook.
/// </summary>
abstract class MainStoryboardTemplate2
{
    /// <summary>
    /// Holds the next step as a closure over its state object and bound arguments. Every Continue
    /// overload replaces it, and Run reads it once per pass, so after an await it holds whatever
    /// the last Match chose.
    /// </summary>
    private Func<CancellationToken, Task> stateRunner;
    /// <summary>
    /// Source of the token that Run checks. NewCts replaces it on every entry point and Stop sets
    /// it to null, so it is null before the first run and after a Stop.
    /// </summary>
    protected CancellationTokenSource cts;

    /// <summary>
    /// Creates the new source before swapping it in, then cancels and disposes the one it replaced.
    /// With tokens, the new source is linked and cancels as soon as any of them cancels. For
    /// example, both entry points pass a single external token, so tokens.Length is 1 and the
    /// linked branch is taken.
    /// </summary>
    private static CancellationTokenSource NewCts(
        ref CancellationTokenSource cts,
        params CancellationToken[] tokens)
    {
        // With no tokens, the new source stands alone and is canceled only through this field.
        var newCts = tokens.Length == 0
            ? new CancellationTokenSource()
            : CancellationTokenSource.CreateLinkedTokenSource(tokens);
        // Exchange returns the previous value atomically, so when calls overlap each old source is
        // canceled and disposed by the one caller that replaced it.
        var oldCts = Interlocked.Exchange(ref cts, newCts);
        // Cancelling before disposing lets a Run loop that is still waiting on the old token end
        // through its cancellation path instead of waiting forever. The ?. handles the first call,
        // when the field is still null.
        oldCts?.Cancel();
        oldCts?.Dispose();
        return newCts;
    }
    /// <summary>
    /// Does the same swap, cancel and dispose as NewCts but leaves the field null. A second call
    /// finds null and does nothing.
    /// </summary>
    private static void DeleteCts(ref CancellationTokenSource cts)
    {
        var oldCts = Interlocked.Exchange(ref cts, null);
        oldCts?.Cancel();
        oldCts?.Dispose();
    }
    /// <summary>
    /// Starts the flow at notification parsing with the payload dictionary. Any loop already
    /// running on this instance is canceled by NewCts before the first runner is set. The returned
    /// task ends normally when the loop is canceled and faults if a step throws anything other than
    /// a cancellation.
    /// </summary>
    public async Task RunFromPushNotification(
        IDictionary<String, String> arg0,
        CancellationToken externalToken)
    {
        // The token is read from the new source right away, because cts can later be replaced by
        // another entry call or cleared by Stop.
        var token = NewCts(ref cts, externalToken).Token;
        // The dictionary is captured in the closure and handed to ParseNotification when Run first
        // calls stateRunner. The three-argument Continue overload is selected because one extra
        // value is bound.
        Continue(ParseNotificationStateRunner, new ParseNotificationState(), arg0);
        await Run(token);
    }
    /// <summary>
    /// Works like the notification entry but begins at the first-start check, which leads either to
    /// the first tutorial or straight to the home page.
    /// </summary>
    public async Task RunFromStart(
        
        CancellationToken externalToken)
    {
        // The previous source is canceled here, before Continue overwrites stateRunner, so an
        // older loop ends at its pending await instead of running the new step.
        var token = NewCts(ref cts, externalToken).Token;
        Continue(IsFirstStartStateRunner, new IsFirstStartState());
        await Run(token);
    }
    /// <summary>
    /// Each pass runs one step: the runner shows its screen through a hook, waits for the result
    /// and sets the next stateRunner before it returns. No step ends the flow, so the loop stops
    /// only through the token. Precondition: Continue must have set stateRunner before this is
    /// called, as both entry points do.
    /// </summary>
    private async Task Run(CancellationToken token)
    {
        try
        {
            // The token is checked only between steps. A step that is already waiting ends through
            // the cancellation registered in State.GetResult instead, and that reaches this method
            // as an OperationCanceledException, which is swallowed.
            while (!token.IsCancellationRequested)
            {
                // Example: a hook completes its state and then calls Stop. The awaited result is
                // still returned, Match sets the next runner, and this loop's condition then sees
                // the canceled token and exits without running that runner.
                await stateRunner(token);
            }
        }
        catch (OperationCanceledException)
        {
            // no extra logs
        }
        catch (Exception)
        {
            // Any other exception from a hook, a Match handler or a runner is rethrown with its
            // stack intact. It faults the task returned by the entry point, and the loop does not
            // resume.
            throw;
        }
    }
    /// <summary>
    /// Called from hooks. It cancels the current token, so the loop ends at its next await or
    /// check, and it clears cts so that a second Stop does nothing. It leaves stateRunner alone,
    /// and the next entry point overwrites it anyway.
    /// </summary>
    protected void Stop()
    {
        DeleteCts(ref cts);
    }
    /// <summary>
    /// The Continue overloads differ only in how many values they bind. C# picks the runner
    /// overload from the method group by delegate type, so binding a Session and a
    /// FacebookUserProfile selects the IsUserCompletedStateRunner that takes both. Each closure
    /// runs once, because the runner it calls always sets a new one before it finishes.
    /// </summary>
    protected void Continue<TState>(
        Func<CancellationToken, TState, Task> nextRunner,
        TState state)
    {
        // The token is not captured. Run passes its own token on every call, so the closure works
        // with whichever token the loop owns.
        stateRunner = token => nextRunner(token, state);
    }
    /// <summary>
    /// Binds one value after the state, such as a Session for the completeness check or the
    /// dictionary for notification parsing.
    /// </summary>
    protected void Continue<TState, T1>(
        Func<CancellationToken, TState, T1, Task> nextRunner,
        TState state, T1 arg1)
    {
        stateRunner = token => nextRunner(token, state, arg1);
    }
    protected void Continue<TState, T1, T2>(
        Func<CancellationToken, TState, T1, T2, Task> nextRunner,
        TState state, T1 arg1, T2 arg2)
    {
        stateRunner = token => nextRunner(token, state, arg1, arg2);
    }
    protected void Continue<TState, T1, T2, T3>(
        Func<CancellationToken, TState, T1, T2, T3, Task> nextRunner,
        TState state, T1 arg1, T2 arg2, T3 arg3)
    {
        stateRunner = token => nextRunner(token, state, arg1, arg2, arg3);
    }
    /// <summary>
    /// All runners share one shape: call the hook, await the state's result under the loop token,
    /// and map each variant to the next runner with a new state. Here a cancel returns to the
    /// checkout login, and a successful sign-in carries its Session into the completeness check.
    /// </summary>
    private async Task AppleSignInStateRunner(
        CancellationToken token,
        AppleSignInState state)
    {
        // The hook is called before the await. A hook that completes the state synchronously still
        // works, because its result is already set when GetResult awaits it.
        AppleSignIn(state);
        (await state.GetResult(token)).Match(
cancel: () => Continue(LoginStateRunner, new LoginState()),
@continue: it0 => Continue(IsUserCompletedStateRunner, new IsUserCompletedState(), it0));
    }
    /// <summary>
    /// The 2 runners form the login flow entered from the profile tab. Each of their exits leads to
    /// Login2 or IsUserCompleted2, which finish on the profile tab instead of going on to checkout.
    /// </summary>
    private async Task AppleSignIn2StateRunner(
        CancellationToken token,
        AppleSignInState state)
    {
        AppleSignIn2(state);
        (await state.GetResult(token)).Match(
cancel: () => Continue(Login2StateRunner, new LoginState()),
@continue: it0 => Continue(IsUserCompleted2StateRunner, new IsUserCompletedState(), it0));
    }
    /// <summary>
    /// Reuses WebContactsState, but its close returns to the transactions history, while
    /// WebContactsStateRunner closes to the profile tab. The runner, not the state type, decides
    /// the route.
    /// </summary>
    private async Task BadReviewWebContactsStateRunner(
        CancellationToken token,
        WebContactsState state)
    {
        BadReviewWebContacts(state);
        (await state.GetResult(token)).Match(
close: () => Continue(WebTransactionsHistoryStateRunner, new WebTransactionsHistoryState()));
    }
    /// <summary>
    /// opencheckout does not open checkout directly. It goes through the login check, which leads
    /// through login and IsUserCompleted to SaveCheckoutParams and then to CheckoutStep1.
    /// </summary>
    private async Task CartTabStateRunner(
        CancellationToken token,
        CartTabState state)
    {
        CartTab(state);
        (await state.GetResult(token)).Match(
opencamera: () => Continue(HomePageStateRunner, new HomePageState()),
opencheckout: () => Continue(IsLoggedInStateRunner, new IsLoggedInState()),
openconditioninfo: () => Continue(ConditionInfoStateRunner, new ConditionInfoState()),
openprofile: () => Continue(ProfileTabStateRunner, new ProfileTabState()));
    }
    /// <summary>
    /// Entered without a Session from CheckoutStep2 and from the PayPal page. It routes its results
    /// exactly as the Session overload below does, and back goes to CheckoutStep2, not to step 1.
    /// </summary>
    private async Task CheckoutStateRunner(
        CancellationToken token,
        CheckoutState state)
    {
        Checkout(state);
        (await state.GetResult(token)).Match(
back: () => Continue(CheckoutStep2StateRunner, new CheckoutStep2State()),
changepaypal: () => Continue(WebChangePaypalStateRunner, new WebChangePaypalState()),
openorderdetails: it0 => Continue(OrderDetailsStateRunner, new OrderDetailsState(), it0),
openterms: it0 => Continue(WebCheckoutTermsStateRunner, new WebCheckoutTermsState(), it0),
openthankyou: it0 => Continue(SaveThankYouParamsStateRunner, new SaveThankYouParamsState(), it0));
    }
    /// <summary>
    /// Entered with the Session that OrderDetails or WebCheckoutTerms return on close. The Session
    /// makes a round trip: Checkout emits it with openorderdetails or openterms, that page hands it
    /// back, and it arrives here.
    /// </summary>
    private async Task CheckoutStateRunner(
        CancellationToken token,
        CheckoutState state, Session arg0)
    {
        Checkout(state, arg0);
        (await state.GetResult(token)).Match(
back: () => Continue(CheckoutStep2StateRunner, new CheckoutStep2State()),
changepaypal: () => Continue(WebChangePaypalStateRunner, new WebChangePaypalState()),
openorderdetails: it0 => Continue(OrderDetailsStateRunner, new OrderDetailsState(), it0),
openterms: it0 => Continue(WebCheckoutTermsStateRunner, new WebCheckoutTermsState(), it0),
openthankyou: it0 => Continue(SaveThankYouParamsStateRunner, new SaveThankYouParamsState(), it0));
    }
    /// <summary>
    /// Back from step 1 returns to the cart and next opens step 2. Step 2's back returns here, so
    /// the user can move between the steps any number of times.
    /// </summary>
    private async Task CheckoutStep1StateRunner(
        CancellationToken token,
        CheckoutStep1State state)
    {
        CheckoutStep1(state);
        (await state.GetResult(token)).Match(
back: () => Continue(CartTabStateRunner, new CartTabState()),
next: () => Continue(CheckoutStep2StateRunner, new CheckoutStep2State()));
    }
    /// <summary>
    /// Next from step 2 opens Checkout without a Session. That is the only route from the step
    /// chain into Checkout.
    /// </summary>
    private async Task CheckoutStep2StateRunner(
        CancellationToken token,
        CheckoutStep2State state)
    {
        CheckoutStep2(state);
        (await state.GetResult(token)).Match(
back: () => Continue(CheckoutStep1StateRunner, new CheckoutStep1State()),
next: () => Continue(CheckoutStateRunner, new CheckoutState()));
    }
    /// <summary>
    /// Last link of the purchase chain. Checkout's openthankyou saves the ThankYouParams, ThankYou
    /// shows, its close leads here, and the next step is the profile tab.
    /// </summary>
    private async Task ClearThankYouParamsStateRunner(
        CancellationToken token,
        ClearThankYouParamsState state)
    {
        ClearThankYouParams(state);
        (await state.GetResult(token)).Match(
next: () => Continue(ProfileTabStateRunner, new ProfileTabState()));
    }
    /// <summary>
    /// Opened only from the cart tab, and its single exit always returns there with a new
    /// CartTabState.
    /// </summary>
    private async Task ConditionInfoStateRunner(
        CancellationToken token,
        ConditionInfoState state)
    {
        ConditionInfo(state);
        (await state.GetResult(token)).Match(
close: () => Continue(CartTabStateRunner, new CartTabState()));
    }
    /// <summary>
    /// Unlike Apple, a Facebook success carries both a Session and a FacebookUserProfile. The
    /// four-argument Continue is therefore used, and the matching IsUserCompletedStateRunner
    /// overload receives both values.
    /// </summary>
    private async Task FacebookSignInStateRunner(
        CancellationToken token,
        FacebookSignInState state)
    {
        FacebookSignIn(state);
        (await state.GetResult(token)).Match(
close: () => Continue(LoginStateRunner, new LoginState()),
@continue: (it0, it1) => Continue(IsUserCompletedStateRunner, new IsUserCompletedState(), it0, it1));
    }
    /// <summary>
    /// Profile-flow twin of the Facebook runner: close returns to Login2 and success goes to
    /// IsUserCompleted2 with the same two values.
    /// </summary>
    private async Task FacebookSignIn2StateRunner(
        CancellationToken token,
        FacebookSignInState state)
    {
        FacebookSignIn2(state);
        (await state.GetResult(token)).Match(
close: () => Continue(Login2StateRunner, new LoginState()),
@continue: (it0, it1) => Continue(IsUserCompleted2StateRunner, new IsUserCompletedState(), it0, it1));
    }
    /// <summary>
    /// Shares TutorialState with the profile tutorial, but its close leads to the home page, while
    /// TutorialStateRunner closes to the profile tab.
    /// </summary>
    private async Task FirstTutorialStateRunner(
        CancellationToken token,
        TutorialState state)
    {
        FirstTutorial(state);
        (await state.GetResult(token)).Match(
close: () => Continue(HomePageStateRunner, new HomePageState()));
    }
    /// <summary>
    /// Google's cancel variant plays the role of Facebook's close. A success passes the Session and
    /// a GoogleHelperUserProfile to the Google overload of the completeness check.
    /// </summary>
    private async Task GoogleSignInStateRunner(
        CancellationToken token,
        GoogleSignInState state)
    {
        GoogleSignIn(state);
        (await state.GetResult(token)).Match(
cancel: () => Continue(LoginStateRunner, new LoginState()),
@continue: (it0, it1) => Continue(IsUserCompletedStateRunner, new IsUserCompletedState(), it0, it1));
    }
    /// <summary>
    /// Profile-flow twin: cancel returns to Login2 and success goes to the Google overload of
    /// IsUserCompleted2.
    /// </summary>
    private async Task GoogleSignIn2StateRunner(
        CancellationToken token,
        GoogleSignInState state)
    {
        GoogleSignIn2(state);
        (await state.GetResult(token)).Match(
cancel: () => Continue(Login2StateRunner, new LoginState()),
@continue: (it0, it1) => Continue(IsUserCompleted2StateRunner, new IsUserCompletedState(), it0, it1));
    }
    /// <summary>
    /// Home page without extra data, reached from the start check, the tutorial, the opencamera
    /// exits and the review prompt. Its two exits open the cart or the profile tab.
    /// </summary>
    private async Task HomePageStateRunner(
        CancellationToken token,
        HomePageState state)
    {
        HomePage(state);
        (await state.GetResult(token)).Match(
opencart: () => Continue(CartTabStateRunner, new CartTabState()),
openprofile: () => Continue(ProfileTabStateRunner, new ProfileTabState()));
    }
    /// <summary>
    /// Used only when a promo-code notification supplies NotificationParams. The hook gets them,
    /// but the exits are the same as in the plain overload.
    /// </summary>
    private async Task HomePageStateRunner(
        CancellationToken token,
        HomePageState state, NotificationParams arg0)
    {
        HomePage(state, arg0);
        (await state.GetResult(token)).Match(
opencart: () => Continue(CartTabStateRunner, new CartTabState()),
openprofile: () => Continue(ProfileTabStateRunner, new ProfileTabState()));
    }
    /// <summary>
    /// The hook answers by completing the state with yes or no. Yes shows the first tutorial, which
    /// then leads home, and no goes home directly.
    /// </summary>
    private async Task IsFirstStartStateRunner(
        CancellationToken token,
        IsFirstStartState state)
    {
        IsFirstStart(state);
        (await state.GetResult(token)).Match(
no: () => Continue(HomePageStateRunner, new HomePageState()),
yes: () => Continue(FirstTutorialStateRunner, new TutorialState()));
    }
    /// <summary>
    /// A user who is already logged in skips the login screen: yes carries the Session straight to
    /// the completeness check, and no opens Login.
    /// </summary>
    private async Task IsLoggedInStateRunner(
        CancellationToken token,
        IsLoggedInState state)
    {
        IsLoggedIn(state);
        (await state.GetResult(token)).Match(
no: () => Continue(LoginStateRunner, new LoginState()),
yes: it0 => Continue(IsUserCompletedStateRunner, new IsUserCompletedState(), it0));
    }
    /// <summary>
    /// The three overloads differ only in the extra profile passed to the hook and route
    /// identically. Error returns to Login, and yes carries CheckoutParams to SaveCheckoutParams,
    /// which then opens CheckoutStep1.
    /// </summary>
    private async Task IsUserCompletedStateRunner(
        CancellationToken token,
        IsUserCompletedState state, Session arg0)
    {
        IsUserCompleted(state, arg0);
        (await state.GetResult(token)).Match(
error: () => Continue(LoginStateRunner, new LoginState()),
yes: it0 => Continue(SaveCheckoutParamsStateRunner, new SaveCheckoutParamsState(), it0));
    }
    /// <summary>
    /// Selected when Facebook sign-in completes, and it passes the FacebookUserProfile on to the
    /// hook.
    /// </summary>
    private async Task IsUserCompletedStateRunner(
        CancellationToken token,
        IsUserCompletedState state, Session arg0, FacebookUserProfile arg1)
    {
        IsUserCompleted(state, arg0, arg1);
        (await state.GetResult(token)).Match(
error: () => Continue(LoginStateRunner, new LoginState()),
yes: it0 => Continue(SaveCheckoutParamsStateRunner, new SaveCheckoutParamsState(), it0));
    }
    private async Task IsUserCompletedStateRunner(
        CancellationToken token,
        IsUserCompletedState state, Session arg0, GoogleHelperUserProfile arg1)
    {
        IsUserCompleted(state, arg0, arg1);
        (await state.GetResult(token)).Match(
error: () => Continue(LoginStateRunner, new LoginState()),
yes: it0 => Continue(SaveCheckoutParamsStateRunner, new SaveCheckoutParamsState(), it0));
    }
    /// <summary>
    /// Profile-flow counterpart: error goes back to the profile tab, and yes goes through
    /// SaveCheckoutParams2, which also returns to the profile tab instead of starting checkout.
    /// </summary>
    private async Task IsUserCompleted2StateRunner(
        CancellationToken token,
        IsUserCompletedState state, Session arg0)
    {
        IsUserCompleted2(state, arg0);
        (await state.GetResult(token)).Match(
error: () => Continue(ProfileTabStateRunner, new ProfileTabState()),
yes: it0 => Continue(SaveCheckoutParams2StateRunner, new SaveCheckoutParamsState(), it0));
    }
    private async Task IsUserCompleted2StateRunner(
        CancellationToken token,
        IsUserCompletedState state, Session arg0, FacebookUserProfile arg1)
    {
        IsUserCompleted2(state, arg0, arg1);
        (await state.GetResult(token)).Match(
error: () => Continue(ProfileTabStateRunner, new ProfileTabState()),
yes: it0 => Continue(SaveCheckoutParams2StateRunner, new SaveCheckoutParamsState(), it0));
    }
    private async Task IsUserCompleted2StateRunner(
        CancellationToken token,
        IsUserCompletedState state, Session arg0, GoogleHelperUserProfile arg1)
    {
        IsUserCompleted2(state, arg0, arg1);
        (await state.GetResult(token)).Match(
error: () => Continue(ProfileTabStateRunner, new ProfileTabState()),
yes: it0 => Continue(SaveCheckoutParams2StateRunner, new SaveCheckoutParamsState(), it0));
    }
    /// <summary>
    /// Hub of the checkout login flow. Every provider, registration and direct login success lead
    /// toward IsUserCompleted, and close abandons the login and returns to the cart.
    /// </summary>
    private async Task LoginStateRunner(
        CancellationToken token,
        LoginState state)
    {
        Login(state);
        (await state.GetResult(token)).Match(
applesignin: () => Continue(AppleSignInStateRunner, new AppleSignInState()),
close: () => Continue(CartTabStateRunner, new CartTabState()),
facebooksignin: () => Continue(FacebookSignInStateRunner, new FacebookSignInState()),
googlesignin: () => Continue(GoogleSignInStateRunner, new GoogleSignInState()),
loginsuccess: it0 => Continue(IsUserCompletedStateRunner, new IsUserCompletedState(), it0),
openregistration: () => Continue(RegistrationStateRunner, new RegistrationState()));
    }
    /// <summary>
    /// Has the same exits as Login, but every branch targets a 2 runner and close goes to the
    /// profile tab, so the user stays in the profile flow.
    /// </summary>
    private async Task Login2StateRunner(
        CancellationToken token,
        LoginState state)
    {
        Login2(state);
        (await state.GetResult(token)).Match(
applesignin: () => Continue(AppleSignIn2StateRunner, new AppleSignInState()),
close: () => Continue(ProfileTabStateRunner, new ProfileTabState()),
facebooksignin: () => Continue(FacebookSignIn2StateRunner, new FacebookSignInState()),
googlesignin: () => Continue(GoogleSignIn2StateRunner, new GoogleSignInState()),
loginsuccess: it0 => Continue(IsUserCompleted2StateRunner, new IsUserCompletedState(), it0),
openregistration: () => Continue(Registration2StateRunner, new RegistrationState()));
    }
    /// <summary>
    /// openorder carries a string that WebOrder receives. Closing that page comes back here with a
    /// new MyOrdersState.
    /// </summary>
    private async Task MyOrdersStateRunner(
        CancellationToken token,
        MyOrdersState state)
    {
        MyOrders(state);
        (await state.GetResult(token)).Match(
close: () => Continue(ProfileTabStateRunner, new ProfileTabState()),
openorder: it0 => Continue(WebOrderStateRunner, new WebOrderState(), it0));
    }
    /// <summary>
    /// Shares OpenStoreForReviewState with OpenStoreForReviewStateRunner, but it finishes on the
    /// home page, like the other exits of the notification review prompt.
    /// </summary>
    private async Task NotificationOpenStoreForReviewStateRunner(
        CancellationToken token,
        OpenStoreForReviewState state)
    {
        NotificationOpenStoreForReview(state);
        (await state.GetResult(token)).Match(
next: () => Continue(HomePageStateRunner, new HomePageState()));
    }
    /// <summary>
    /// Receives the string from a review notification. Not now returns home. A bad rating opens the
    /// contacts page, which closes to the profile tab, and a good rating opens the store step and
    /// then home.
    /// </summary>
    private async Task NotificationReviewPageStateRunner(
        CancellationToken token,
        NotificationReviewPageState state, String arg0)
    {
        NotificationReviewPage(state, arg0);
        (await state.GetResult(token)).Match(
notnow: () => Continue(HomePageStateRunner, new HomePageState()),
starsbad: () => Continue(WebContactsStateRunner, new WebContactsState()),
starsgood: () => Continue(NotificationOpenStoreForReviewStateRunner, new OpenStoreForReviewState()));
    }
    /// <summary>
    /// Entered from the transactions history's reviewgood, and its only exit returns there.
    /// </summary>
    private async Task OpenStoreForReviewStateRunner(
        CancellationToken token,
        OpenStoreForReviewState state)
    {
        OpenStoreForReview(state);
        (await state.GetResult(token)).Match(
next: () => Continue(WebTransactionsHistoryStateRunner, new WebTransactionsHistoryState()));
    }
    /// <summary>
    /// Receives the Session from Checkout. The hook must close with a Session, which becomes the
    /// argument of the Session overload of CheckoutStateRunner.
    /// </summary>
    private async Task OrderDetailsStateRunner(
        CancellationToken token,
        OrderDetailsState state, Session arg0)
    {
        OrderDetails(state, arg0);
        (await state.GetResult(token)).Match(
close: it0 => Continue(CheckoutStateRunner, new CheckoutState(), it0));
    }
    /// <summary>
    /// First step of a notification launch. The hook inspects the dictionary and completes with one
    /// of three results: default falls back to the normal start path, promocode opens home with
    /// NotificationParams, and review opens the review prompt with a string.
    /// </summary>
    private async Task ParseNotificationStateRunner(
        CancellationToken token,
        ParseNotificationState state, System.Collections.Generic.IDictionary<string, string> arg0)
    {
        // default re-enters the same first-start check that RunFromStart uses, so a notification
        // the hook does not recognise behaves like a normal start.
        ParseNotification(state, arg0);
        (await state.GetResult(token)).Match(
@default: () => Continue(IsFirstStartStateRunner, new IsFirstStartState()),
promocode: it0 => Continue(HomePageStateRunner, new HomePageState(), it0),
review: it0 => Continue(NotificationReviewPageStateRunner, new NotificationReviewPageState(), it0));
    }
    /// <summary>
    /// Main menu of the flow, with ten exits. Most pages opened here, and the tutorial, close back
    /// to this tab. openlogin uses Login2, so finishing or abandoning that login also returns here.
    /// </summary>
    private async Task ProfileTabStateRunner(
        CancellationToken token,
        ProfileTabState state)
    {
        ProfileTab(state);
        (await state.GetResult(token)).Match(
opencamera: () => Continue(HomePageStateRunner, new HomePageState()),
opencart: () => Continue(CartTabStateRunner, new CartTabState()),
opencontacts: () => Continue(WebContactsStateRunner, new WebContactsState()),
openhistory: () => Continue(WebTransactionsHistoryStateRunner, new WebTransactionsHistoryState()),
openlogin: () => Continue(Login2StateRunner, new LoginState()),
openmyorders: () => Continue(MyOrdersStateRunner, new MyOrdersState()),
openprivacypolicy: () => Continue(WebPrivacyPolicyStateRunner, new WebPrivacyPolicyState()),
openterms: () => Continue(WebTermsStateRunner, new WebTermsState()),
opentutorial: () => Continue(TutorialStateRunner, new TutorialState()),
openuserguide: () => Continue(WebUserGuideStateRunner, new WebUserGuideState()));
    }
    /// <summary>
    /// Close returns to Login, and a completed registration hands its Session to the completeness
    /// check, which leads on to checkout.
    /// </summary>
    private async Task RegistrationStateRunner(
        CancellationToken token,
        RegistrationState state)
    {
        Registration(state);
        (await state.GetResult(token)).Match(
close: () => Continue(LoginStateRunner, new LoginState()),
registrationcompleted: it0 => Continue(IsUserCompletedStateRunner, new IsUserCompletedState(), it0));
    }
    /// <summary>
    /// Profile-flow twin: close returns to Login2 and completion goes to IsUserCompleted2.
    /// </summary>
    private async Task Registration2StateRunner(
        CancellationToken token,
        RegistrationState state)
    {
        Registration2(state);
        (await state.GetResult(token)).Match(
close: () => Continue(Login2StateRunner, new LoginState()),
registrationcompleted: it0 => Continue(IsUserCompleted2StateRunner, new IsUserCompletedState(), it0));
    }
    /// <summary>
    /// Receives the CheckoutParams produced by IsUserCompleted, and its only exit opens
    /// CheckoutStep1.
    /// </summary>
    private async Task SaveCheckoutParamsStateRunner(
        CancellationToken token,
        SaveCheckoutParamsState state, CheckoutParams arg0)
    {
        SaveCheckoutParams(state, arg0);
        (await state.GetResult(token)).Match(
next: () => Continue(CheckoutStep1StateRunner, new CheckoutStep1State()));
    }
    /// <summary>
    /// Receives the same kind of input, but its only exit is the profile tab, so a login finished
    /// from the profile does not start checkout.
    /// </summary>
    private async Task SaveCheckoutParams2StateRunner(
        CancellationToken token,
        SaveCheckoutParamsState state, CheckoutParams arg0)
    {
        SaveCheckoutParams2(state, arg0);
        (await state.GetResult(token)).Match(
next: () => Continue(ProfileTabStateRunner, new ProfileTabState()));
    }
    /// <summary>
    /// Receives the ThankYouParams emitted by Checkout's openthankyou, and its only exit opens the
    /// thank-you page.
    /// </summary>
    private async Task SaveThankYouParamsStateRunner(
        CancellationToken token,
        SaveThankYouParamsState state, ThankYouParams arg0)
    {
        SaveThankYouParams(state, arg0);
        (await state.GetResult(token)).Match(
next: () => Continue(ThankYouStateRunner, new ThankYouState()));
    }
    /// <summary>
    /// Its close leads to clearing the thank-you params, not straight to a tab.
    /// </summary>
    private async Task ThankYouStateRunner(
        CancellationToken token,
        ThankYouState state)
    {
        ThankYou(state);
        (await state.GetResult(token)).Match(
close: () => Continue(ClearThankYouParamsStateRunner, new ClearThankYouParamsState()));
    }
    /// <summary>
    /// Its close returns to the profile tab, which is the only place that opens it.
    /// </summary>
    private async Task TutorialStateRunner(
        CancellationToken token,
        TutorialState state)
    {
        Tutorial(state);
        (await state.GetResult(token)).Match(
close: () => Continue(ProfileTabStateRunner, new ProfileTabState()));
    }
    /// <summary>
    /// Closes without data, so Checkout resumes through its overload that takes no Session.
    /// </summary>
    private async Task WebChangePaypalStateRunner(
        CancellationToken token,
        WebChangePaypalState state)
    {
        WebChangePaypal(state);
        (await state.GetResult(token)).Match(
close: () => Continue(CheckoutStateRunner, new CheckoutState()));
    }
    /// <summary>
    /// Like OrderDetails, it must hand the Session back on close so that Checkout resumes with it.
    /// </summary>
    private async Task WebCheckoutTermsStateRunner(
        CancellationToken token,
        WebCheckoutTermsState state, Session arg0)
    {
        WebCheckoutTerms(state, arg0);
        (await state.GetResult(token)).Match(
close: it0 => Continue(CheckoutStateRunner, new CheckoutState(), it0));
    }
    /// <summary>
    /// Opened from the profile tab and from a bad rating in the notification review prompt. Both
    /// paths close to the profile tab.
    /// </summary>
    private async Task WebContactsStateRunner(
        CancellationToken token,
        WebContactsState state)
    {
        WebContacts(state);
        (await state.GetResult(token)).Match(
close: () => Continue(ProfileTabStateRunner, new ProfileTabState()));
    }
    /// <summary>
    /// Receives the string from MyOrders' openorder, and its close reopens MyOrders.
    /// </summary>
    private async Task WebOrderStateRunner(
        CancellationToken token,
        WebOrderState state, String arg0)
    {
        WebOrder(state, arg0);
        (await state.GetResult(token)).Match(
close: () => Continue(MyOrdersStateRunner, new MyOrdersState()));
    }
    private async Task WebPrivacyPolicyStateRunner(
        CancellationToken token,
        WebPrivacyPolicyState state)
    {
        WebPrivacyPolicy(state);
        (await state.GetResult(token)).Match(
close: () => Continue(ProfileTabStateRunner, new ProfileTabState()));
    }
    private async Task WebTermsStateRunner(
        CancellationToken token,
        WebTermsState state)
    {
        WebTerms(state);
        (await state.GetResult(token)).Match(
close: () => Continue(ProfileTabStateRunner, new ProfileTabState()));
    }
    /// <summary>
    /// The review exits loop back here: reviewbad opens contacts through BadReviewWebContacts, and
    /// reviewgood opens the store step, and both return to this page. Only close leaves, to the
    /// profile tab.
    /// </summary>
    private async Task WebTransactionsHistoryStateRunner(
        CancellationToken token,
        WebTransactionsHistoryState state)
    {
        WebTransactionsHistory(state);
        (await state.GetResult(token)).Match(
close: () => Continue(ProfileTabStateRunner, new ProfileTabState()),
reviewbad: () => Continue(BadReviewWebContactsStateRunner, new WebContactsState()),
reviewgood: () => Continue(OpenStoreForReviewStateRunner, new OpenStoreForReviewState()));
    }
    /// <summary>
    /// Its only exit returns to the profile tab.
    /// </summary>
    private async Task WebUserGuideStateRunner(
        CancellationToken token,
        WebUserGuideState state)
    {
        WebUserGuide(state);
        (await state.GetResult(token)).Match(
close: () => Continue(ProfileTabStateRunner, new ProfileTabState()));
    }

    /// <summary>
    /// Each hook is called once per visit with a new state object. The subclass must call a
    /// CompleteWith method on that object to move the flow on, and further calls on the same object
    /// are ignored. The next step may run inline before that call returns, because the completion
    /// source is created without asynchronous continuations.
    /// </summary>
    protected abstract void AppleSignIn(AppleSignInState state);

    protected abstract void AppleSignIn2(AppleSignInState state);

    protected abstract void BadReviewWebContacts(WebContactsState state);

    protected abstract void CartTab(CartTabState state);

    protected abstract void Checkout(CheckoutState state);

    /// <summary>
    /// Receives the Session returned by OrderDetails or WebCheckoutTerms. The other Checkout
    /// overload gets no Session.
    /// </summary>
    protected abstract void Checkout(CheckoutState state, Session arg0);

    protected abstract void CheckoutStep1(CheckoutStep1State state);

    protected abstract void CheckoutStep2(CheckoutStep2State state);

    protected abstract void ClearThankYouParams(ClearThankYouParamsState state);

    protected abstract void ConditionInfo(ConditionInfoState state);

    protected abstract void FacebookSignIn(FacebookSignInState state);

    protected abstract void FacebookSignIn2(FacebookSignInState state);

    protected abstract void FirstTutorial(TutorialState state);

    protected abstract void GoogleSignIn(GoogleSignInState state);

    protected abstract void GoogleSignIn2(GoogleSignInState state);

    protected abstract void HomePage(HomePageState state);

    /// <summary>
    /// Receives NotificationParams only on the promo-code notification path.
    /// </summary>
    protected abstract void HomePage(HomePageState state, NotificationParams arg0);

    protected abstract void IsFirstStart(IsFirstStartState state);

    protected abstract void IsLoggedIn(IsLoggedInState state);

    /// <summary>
    /// The three IsUserCompleted overloads receive a Session and, for Facebook or Google sign-in,
    /// that provider's profile. Each must complete yes with CheckoutParams or error.
    /// </summary>
    protected abstract void IsUserCompleted(IsUserCompletedState state, Session arg0);

    protected abstract void IsUserCompleted(IsUserCompletedState state, Session arg0, FacebookUserProfile arg1);

    protected abstract void IsUserCompleted(IsUserCompletedState state, Session arg0, GoogleHelperUserProfile arg1);

    protected abstract void IsUserCompleted2(IsUserCompletedState state, Session arg0);

    protected abstract void IsUserCompleted2(IsUserCompletedState state, Session arg0, FacebookUserProfile arg1);

    protected abstract void IsUserCompleted2(IsUserCompletedState state, Session arg0, GoogleHelperUserProfile arg1);

    protected abstract void Login(LoginState state);

    protected abstract void Login2(LoginState state);

    protected abstract void MyOrders(MyOrdersState state);

    protected abstract void NotificationOpenStoreForReview(OpenStoreForReviewState state);

    /// <summary>
    /// The string is the value carried by ParseNotificationState's Review variant.
    /// </summary>
    protected abstract void NotificationReviewPage(NotificationReviewPageState state, String arg0);

    protected abstract void OpenStoreForReview(OpenStoreForReviewState state);

    /// <summary>
    /// The Session must be passed back in CompleteWithClose, or Checkout cannot be resumed with it.
    /// </summary>
    protected abstract void OrderDetails(OrderDetailsState state, Session arg0);

    /// <summary>
    /// Receives the dictionary passed to RunFromPushNotification unchanged. It must complete with
    /// default, promocode or review.
    /// </summary>
    protected abstract void ParseNotification(ParseNotificationState state, System.Collections.Generic.IDictionary<string, string> arg0);

    protected abstract void ProfileTab(ProfileTabState state);

    protected abstract void Registration(RegistrationState state);

    protected abstract void Registration2(RegistrationState state);

    /// <summary>
    /// Receives the CheckoutParams from a successful IsUserCompleted.
    /// </summary>
    protected abstract void SaveCheckoutParams(SaveCheckoutParamsState state, CheckoutParams arg0);

    protected abstract void SaveCheckoutParams2(SaveCheckoutParamsState state, CheckoutParams arg0);

    /// <summary>
    /// Receives the ThankYouParams that Checkout produced with its openthankyou result.
    /// </summary>
    protected abstract void SaveThankYouParams(SaveThankYouParamsState state, ThankYouParams arg0);

    protected abstract void ThankYou(ThankYouState state);

    protected abstract void Tutorial(TutorialState state);

    protected abstract void WebChangePaypal(WebChangePaypalState state);

    /// <summary>
    /// Like OrderDetails, the Session given here must come back through CompleteWithClose.
    /// </summary>
    protected abstract void WebCheckoutTerms(WebCheckoutTermsState state, Session arg0);

    protected abstract void WebContacts(WebContactsState state);

    /// <summary>
    /// The string comes from MyOrdersState.CompleteWithOpenOrder.
    /// </summary>
    protected abstract void WebOrder(WebOrderState state, String arg0);

    protected abstract void WebPrivacyPolicy(WebPrivacyPolicyState state);

    protected abstract void WebTerms(WebTermsState state);

    protected abstract void WebTransactionsHistory(WebTransactionsHistoryState state);

    protected abstract void WebUserGuide(WebUserGuideState state);

    /// <summary>
    /// Single-use result holder: one instance per visit, settled once, either by a TrySetResult in
    /// a CompleteWith method or by TrySetCanceled from the token in GetResult, whichever comes
    /// first.
    /// </summary>
    internal class State<T>
    {
        /// <summary>
        /// Created without TaskCreationOptions, so code awaiting GetResult may resume synchronously
        /// inside the CompleteWith call that sets the result.
        /// </summary>
        protected TaskCompletionSource<T> completion = new TaskCompletionSource<T>();
        /// <summary>
        /// If the token is already canceled, Register runs the callback at once and the await
        /// throws TaskCanceledException. If the result was set first, TrySetCanceled does nothing
        /// and the result is returned even though cancellation followed.
        /// </summary>
        public async Task<T> GetResult(CancellationToken token)
        {
            // Disposing the registration after the await detaches the callback from the loop's
            // token once the step is over. Without it, every visited step would leave a
            // registration on that token for the rest of the run.
            using (token.Register(() => completion.TrySetCanceled()))
            {
                return await completion.Task;
            }
        }
        /// <summary>
        /// Returns the raw task with no token. It settles only through a CompleteWith call or
        /// through cancellation from an earlier GetResult(token) on the same instance.
        /// </summary>
        public Task<T> GetResult() => completion.Task;
    }

    /// <summary>
    /// Every state class follows the same pattern: one CompleteWith method per exit, each setting a
    /// Result subclass, and a Result hierarchy whose Match calls only the delegate for its own
    /// variant.
    /// </summary>
    internal class AppleSignInState : State<AppleSignInState.Result>
    {
        /// <summary>
        /// TrySetResult means only the first CompleteWith call on an instance counts. For example,
        /// calling CompleteWithCancel and then CompleteWithContinue yields Cancel.
        /// </summary>
        public void CompleteWithCancel()
        {
            completion.TrySetResult(new Result.Cancel());
        }

        public void CompleteWithContinue(Session arg0)
        {
            completion.TrySetResult(new Result.Continue(arg0));
        }
        /// <summary>
        /// Match takes one delegate per variant, so adding a variant changes the abstract signature
        /// and forces every override and every runner's Match call to be updated. Runners pass
        /// named arguments, so the parameter names must stay in step with them.
        /// </summary>
        public abstract class Result
        {
            public abstract void Match(System.Action cancel, System.Action<Session> @continue);

            public sealed class Cancel : Result
            {
                public override void Match(System.Action cancel, System.Action<Session> @continue) => cancel();
            }

            /// <summary>
            /// Stores the Session so that Match can pass it to the continue handler. Cancel carries
            /// nothing.
            /// </summary>
            public sealed class Continue : Result
            {
                private readonly Session result0;
                public Continue(Session arg0) { result0 = arg0; }
                public override void Match(System.Action cancel, System.Action<Session> @continue) => @continue(result0);
            }
        }
    }

    /// <summary>
    /// All four exits carry no data. The runner decides that opencheckout goes through the login
    /// check.
    /// </summary>
    internal class CartTabState : State<CartTabState.Result>
    {
        public void CompleteWithOpenCamera()
        {
            completion.TrySetResult(new Result.OpenCamera());
        }

        public void CompleteWithOpenCheckout()
        {
            completion.TrySetResult(new Result.OpenCheckout());
        }

        public void CompleteWithOpenConditionInfo()
        {
            completion.TrySetResult(new Result.OpenConditionInfo());
        }

        public void CompleteWithOpenProfile()
        {
            completion.TrySetResult(new Result.OpenProfile());
        }
        /// <summary>
        /// Match's parameters are in variant order, and CartTabStateRunner names each one.
        /// </summary>
        public abstract class Result
        {
            public abstract void Match(System.Action opencamera, System.Action opencheckout, System.Action openconditioninfo, System.Action openprofile);

            public sealed class OpenCamera : Result
            {
                public override void Match(System.Action opencamera, System.Action opencheckout, System.Action openconditioninfo, System.Action openprofile) => opencamera();
            }

            public sealed class OpenCheckout : Result
            {
                public override void Match(System.Action opencamera, System.Action opencheckout, System.Action openconditioninfo, System.Action openprofile) => opencheckout();
            }

            public sealed class OpenConditionInfo : Result
            {
                public override void Match(System.Action opencamera, System.Action opencheckout, System.Action openconditioninfo, System.Action openprofile) => openconditioninfo();
            }

            public sealed class OpenProfile : Result
            {
                public override void Match(System.Action opencamera, System.Action opencheckout, System.Action openconditioninfo, System.Action openprofile) => openprofile();
            }
        }
    }

    /// <summary>
    /// Three variants carry data: order details and terms carry a Session, and thank-you carries
    /// ThankYouParams. Back and change PayPal carry none.
    /// </summary>
    internal class CheckoutState : State<CheckoutState.Result>
    {
        public void CompleteWithBack()
        {
            completion.TrySetResult(new Result.Back());
        }

        public void CompleteWithChangePaypal()
        {
            completion.TrySetResult(new Result.ChangePaypal());
        }

        /// <summary>
        /// The Session passed here travels to OrderDetails and comes back to Checkout on close.
        /// </summary>
        public void CompleteWithOpenOrderDetails(Session arg0)
        {
            completion.TrySetResult(new Result.OpenOrderDetails(arg0));
        }

        public void CompleteWithOpenTerms(Session arg0)
        {
            completion.TrySetResult(new Result.OpenTerms(arg0));
        }

        public void CompleteWithOpenThankYou(ThankYouParams arg0)
        {
            completion.TrySetResult(new Result.OpenThankYou(arg0));
        }
        /// <summary>
        /// The handler types must match the variant payloads. For example, openthankyou takes
        /// Action&lt;ThankYouParams&gt;, which SaveThankYouParamsStateRunner's overload accepts.
        /// </summary>
        public abstract class Result
        {
            public abstract void Match(System.Action back, System.Action changepaypal, System.Action<Session> openorderdetails, System.Action<Session> openterms, System.Action<ThankYouParams> openthankyou);

            public sealed class Back : Result
            {
                public override void Match(System.Action back, System.Action changepaypal, System.Action<Session> openorderdetails, System.Action<Session> openterms, System.Action<ThankYouParams> openthankyou) => back();
            }

            public sealed class ChangePaypal : Result
            {
                public override void Match(System.Action back, System.Action changepaypal, System.Action<Session> openorderdetails, System.Action<Session> openterms, System.Action<ThankYouParams> openthankyou) => changepaypal();
            }

            public sealed class OpenOrderDetails : Result
            {
                private readonly Session result0;
                public OpenOrderDetails(Session arg0) { result0 = arg0; }
                public override void Match(System.Action back, System.Action changepaypal, System.Action<Session> openorderdetails, System.Action<Session> openterms, System.Action<ThankYouParams> openthankyou) => openorderdetails(result0);
            }

            public sealed class OpenTerms : Result
            {
                private readonly Session result0;
                public OpenTerms(Session arg0) { result0 = arg0; }
                public override void Match(System.Action back, System.Action changepaypal, System.Action<Session> openorderdetails, System.Action<Session> openterms, System.Action<ThankYouParams> openthankyou) => openterms(result0);
            }

            public sealed class OpenThankYou : Result
            {
                private readonly ThankYouParams result0;
                public OpenThankYou(ThankYouParams arg0) { result0 = arg0; }
                public override void Match(System.Action back, System.Action changepaypal, System.Action<Session> openorderdetails, System.Action<Session> openterms, System.Action<ThankYouParams> openthankyou) => openthankyou(result0);
            }
        }
    }

    /// <summary>
    /// Back and next carry no data. The runner maps them to the cart and step 2.
    /// </summary>
    internal class CheckoutStep1State : State<CheckoutStep1State.Result>
    {
        public void CompleteWithBack()
        {
            completion.TrySetResult(new Result.Back());
        }

        public void CompleteWithNext()
        {
            completion.TrySetResult(new Result.Next());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action back, System.Action next);

            public sealed class Back : Result
            {
                public override void Match(System.Action back, System.Action next) => back();
            }

            public sealed class Next : Result
            {
                public override void Match(System.Action back, System.Action next) => next();
            }
        }
    }

    /// <summary>
    /// Has the same two exits as step 1, but its runner maps them to step 1 and to Checkout.
    /// </summary>
    internal class CheckoutStep2State : State<CheckoutStep2State.Result>
    {
        public void CompleteWithBack()
        {
            completion.TrySetResult(new Result.Back());
        }

        public void CompleteWithNext()
        {
            completion.TrySetResult(new Result.Next());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action back, System.Action next);

            public sealed class Back : Result
            {
                public override void Match(System.Action back, System.Action next) => back();
            }

            public sealed class Next : Result
            {
                public override void Match(System.Action back, System.Action next) => next();
            }
        }
    }

    /// <summary>
    /// Even with a single exit, the flow waits for the hook to complete the state, so the hook
    /// decides when the flow moves on.
    /// </summary>
    internal class ClearThankYouParamsState : State<ClearThankYouParamsState.Result>
    {
        public void CompleteWithNext()
        {
            completion.TrySetResult(new Result.Next());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action next);

            public sealed class Next : Result
            {
                public override void Match(System.Action next) => next();
            }
        }
    }

    /// <summary>
    /// Its single exit returns to the cart.
    /// </summary>
    internal class ConditionInfoState : State<ConditionInfoState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close);

            public sealed class Close : Result
            {
                public override void Match(System.Action close) => close();
            }
        }
    }

    /// <summary>
    /// Continue stores two values and passes them to the handler in the order they were given.
    /// </summary>
    internal class FacebookSignInState : State<FacebookSignInState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }

        /// <summary>
        /// Both values are required together. No variant carries a Session without a profile.
        /// </summary>
        public void CompleteWithContinue(Session arg0, FacebookUserProfile arg1)
        {
            completion.TrySetResult(new Result.Continue(arg0, arg1));
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close, System.Action<Session, FacebookUserProfile> @continue);

            public sealed class Close : Result
            {
                public override void Match(System.Action close, System.Action<Session, FacebookUserProfile> @continue) => close();
            }

            public sealed class Continue : Result
            {
                private readonly Session result0;
                private readonly FacebookUserProfile result1;
                public Continue(Session arg0, FacebookUserProfile arg1) { result0 = arg0; result1 = arg1; }
                public override void Match(System.Action close, System.Action<Session, FacebookUserProfile> @continue) => @continue(result0, result1);
            }
        }
    }

    /// <summary>
    /// Mirrors FacebookSignInState with cancel in place of close and GoogleHelperUserProfile in
    /// place of the Facebook profile.
    /// </summary>
    internal class GoogleSignInState : State<GoogleSignInState.Result>
    {
        public void CompleteWithCancel()
        {
            completion.TrySetResult(new Result.Cancel());
        }

        public void CompleteWithContinue(Session arg0, GoogleHelperUserProfile arg1)
        {
            completion.TrySetResult(new Result.Continue(arg0, arg1));
        }
        public abstract class Result
        {
            public abstract void Match(System.Action cancel, System.Action<Session, GoogleHelperUserProfile> @continue);

            public sealed class Cancel : Result
            {
                public override void Match(System.Action cancel, System.Action<Session, GoogleHelperUserProfile> @continue) => cancel();
            }

            public sealed class Continue : Result
            {
                private readonly Session result0;
                private readonly GoogleHelperUserProfile result1;
                public Continue(Session arg0, GoogleHelperUserProfile arg1) { result0 = arg0; result1 = arg1; }
                public override void Match(System.Action cancel, System.Action<Session, GoogleHelperUserProfile> @continue) => @continue(result0, result1);
            }
        }
    }

    /// <summary>
    /// Shared by both HomePage runners. The NotificationParams reach the hook, never this state.
    /// </summary>
    internal class HomePageState : State<HomePageState.Result>
    {
        public void CompleteWithOpenCart()
        {
            completion.TrySetResult(new Result.OpenCart());
        }

        public void CompleteWithOpenProfile()
        {
            completion.TrySetResult(new Result.OpenProfile());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action opencart, System.Action openprofile);

            public sealed class OpenCart : Result
            {
                public override void Match(System.Action opencart, System.Action openprofile) => opencart();
            }

            public sealed class OpenProfile : Result
            {
                public override void Match(System.Action opencart, System.Action openprofile) => openprofile();
            }
        }
    }

    /// <summary>
    /// Yes and no carry no data. The hook's answer decides whether the first tutorial is shown.
    /// </summary>
    internal class IsFirstStartState : State<IsFirstStartState.Result>
    {
        public void CompleteWithNo()
        {
            completion.TrySetResult(new Result.No());
        }

        public void CompleteWithYes()
        {
            completion.TrySetResult(new Result.Yes());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action no, System.Action yes);

            public sealed class No : Result
            {
                public override void Match(System.Action no, System.Action yes) => no();
            }

            public sealed class Yes : Result
            {
                public override void Match(System.Action no, System.Action yes) => yes();
            }
        }
    }

    /// <summary>
    /// Only yes carries data: the Session that lets the flow skip the login screen.
    /// </summary>
    internal class IsLoggedInState : State<IsLoggedInState.Result>
    {
        public void CompleteWithNo()
        {
            completion.TrySetResult(new Result.No());
        }

        public void CompleteWithYes(Session arg0)
        {
            completion.TrySetResult(new Result.Yes(arg0));
        }
        public abstract class Result
        {
            public abstract void Match(System.Action no, System.Action<Session> yes);

            public sealed class No : Result
            {
                public override void Match(System.Action no, System.Action<Session> yes) => no();
            }

            public sealed class Yes : Result
            {
                private readonly Session result0;
                public Yes(Session arg0) { result0 = arg0; }
                public override void Match(System.Action no, System.Action<Session> yes) => yes(result0);
            }
        }
    }

    /// <summary>
    /// Yes carries CheckoutParams, not the Session that came in: the hook receives a Session but
    /// must complete yes with CheckoutParams.
    /// </summary>
    internal class IsUserCompletedState : State<IsUserCompletedState.Result>
    {
        public void CompleteWithError()
        {
            completion.TrySetResult(new Result.Error());
        }

        /// <summary>
        /// The CheckoutParams given here reach SaveCheckoutParams or SaveCheckoutParams2, depending
        /// on which runner awaited this state.
        /// </summary>
        public void CompleteWithYes(CheckoutParams arg0)
        {
            completion.TrySetResult(new Result.Yes(arg0));
        }
        public abstract class Result
        {
            public abstract void Match(System.Action error, System.Action<CheckoutParams> yes);

            public sealed class Error : Result
            {
                public override void Match(System.Action error, System.Action<CheckoutParams> yes) => error();
            }

            public sealed class Yes : Result
            {
                private readonly CheckoutParams result0;
                public Yes(CheckoutParams arg0) { result0 = arg0; }
                public override void Match(System.Action error, System.Action<CheckoutParams> yes) => yes(result0);
            }
        }
    }

    /// <summary>
    /// Only LoginSuccess carries data. The provider variants just select a sign-in runner, which
    /// then produces the Session itself.
    /// </summary>
    internal class LoginState : State<LoginState.Result>
    {
        public void CompleteWithAppleSignIn()
        {
            completion.TrySetResult(new Result.AppleSignIn());
        }

        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }

        public void CompleteWithFacebookSignIn()
        {
            completion.TrySetResult(new Result.FacebookSignIn());
        }

        public void CompleteWithGoogleSignIn()
        {
            completion.TrySetResult(new Result.GoogleSignIn());
        }

        /// <summary>
        /// A direct login success goes to the completeness check with this Session, the same as a
        /// finished registration.
        /// </summary>
        public void CompleteWithLoginSuccess(Session arg0)
        {
            completion.TrySetResult(new Result.LoginSuccess(arg0));
        }

        public void CompleteWithOpenRegistration()
        {
            completion.TrySetResult(new Result.OpenRegistration());
        }
        /// <summary>
        /// Six handlers, in the order the CompleteWith methods are declared, and both login runners
        /// pass all of them by name.
        /// </summary>
        public abstract class Result
        {
            public abstract void Match(System.Action applesignin, System.Action close, System.Action facebooksignin, System.Action googlesignin, System.Action<Session> loginsuccess, System.Action openregistration);

            public sealed class AppleSignIn : Result
            {
                public override void Match(System.Action applesignin, System.Action close, System.Action facebooksignin, System.Action googlesignin, System.Action<Session> loginsuccess, System.Action openregistration) => applesignin();
            }

            public sealed class Close : Result
            {
                public override void Match(System.Action applesignin, System.Action close, System.Action facebooksignin, System.Action googlesignin, System.Action<Session> loginsuccess, System.Action openregistration) => close();
            }

            public sealed class FacebookSignIn : Result
            {
                public override void Match(System.Action applesignin, System.Action close, System.Action facebooksignin, System.Action googlesignin, System.Action<Session> loginsuccess, System.Action openregistration) => facebooksignin();
            }

            public sealed class GoogleSignIn : Result
            {
                public override void Match(System.Action applesignin, System.Action close, System.Action facebooksignin, System.Action googlesignin, System.Action<Session> loginsuccess, System.Action openregistration) => googlesignin();
            }

            public sealed class LoginSuccess : Result
            {
                private readonly Session result0;
                public LoginSuccess(Session arg0) { result0 = arg0; }
                public override void Match(System.Action applesignin, System.Action close, System.Action facebooksignin, System.Action googlesignin, System.Action<Session> loginsuccess, System.Action openregistration) => loginsuccess(result0);
            }

            public sealed class OpenRegistration : Result
            {
                public override void Match(System.Action applesignin, System.Action close, System.Action facebooksignin, System.Action googlesignin, System.Action<Session> loginsuccess, System.Action openregistration) => openregistration();
            }
        }
    }

    /// <summary>
    /// OpenOrder carries a string that WebOrder receives. Close carries nothing.
    /// </summary>
    internal class MyOrdersState : State<MyOrdersState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }

        public void CompleteWithOpenOrder(String arg0)
        {
            completion.TrySetResult(new Result.OpenOrder(arg0));
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close, System.Action<string> openorder);

            public sealed class Close : Result
            {
                public override void Match(System.Action close, System.Action<string> openorder) => close();
            }

            /// <summary>
            /// The field is declared as String and the handler as Action&lt;string&gt;; both name
            /// System.String.
            /// </summary>
            public sealed class OpenOrder : Result
            {
                private readonly String result0;
                public OpenOrder(String arg0) { result0 = arg0; }
                public override void Match(System.Action close, System.Action<string> openorder) => openorder(result0);
            }
        }
    }

    /// <summary>
    /// Three exits with no data. The review string stays with the hook that received it.
    /// </summary>
    internal class NotificationReviewPageState : State<NotificationReviewPageState.Result>
    {
        public void CompleteWithNotNow()
        {
            completion.TrySetResult(new Result.NotNow());
        }

        public void CompleteWithStarsBad()
        {
            completion.TrySetResult(new Result.StarsBad());
        }

        public void CompleteWithStarsGood()
        {
            completion.TrySetResult(new Result.StarsGood());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action notnow, System.Action starsbad, System.Action starsgood);

            public sealed class NotNow : Result
            {
                public override void Match(System.Action notnow, System.Action starsbad, System.Action starsgood) => notnow();
            }

            public sealed class StarsBad : Result
            {
                public override void Match(System.Action notnow, System.Action starsbad, System.Action starsgood) => starsbad();
            }

            public sealed class StarsGood : Result
            {
                public override void Match(System.Action notnow, System.Action starsbad, System.Action starsgood) => starsgood();
            }
        }
    }

    /// <summary>
    /// Shared by two runners with different next steps: home after a notification, and the
    /// transactions history otherwise.
    /// </summary>
    internal class OpenStoreForReviewState : State<OpenStoreForReviewState.Result>
    {
        public void CompleteWithNext()
        {
            completion.TrySetResult(new Result.Next());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action next);

            public sealed class Next : Result
            {
                public override void Match(System.Action next) => next();
            }
        }
    }

    /// <summary>
    /// Its only exit carries a Session, so the hook cannot close without supplying one.
    /// </summary>
    internal class OrderDetailsState : State<OrderDetailsState.Result>
    {
        public void CompleteWithClose(Session arg0)
        {
            completion.TrySetResult(new Result.Close(arg0));
        }
        public abstract class Result
        {
            public abstract void Match(System.Action<Session> close);

            public sealed class Close : Result
            {
                private readonly Session result0;
                public Close(Session arg0) { result0 = arg0; }
                public override void Match(System.Action<Session> close) => close(result0);
            }
        }
    }

    /// <summary>
    /// Default carries nothing. PromoCode carries NotificationParams and Review carries a string,
    /// matching the HomePageStateRunner and NotificationReviewPageStateRunner overloads that
    /// receive them.
    /// </summary>
    internal class ParseNotificationState : State<ParseNotificationState.Result>
    {
        public void CompleteWithDefault()
        {
            completion.TrySetResult(new Result.Default());
        }

        /// <summary>
        /// The NotificationParams go to the HomePage overload that takes them, not to the plain
        /// one.
        /// </summary>
        public void CompleteWithPromoCode(NotificationParams arg0)
        {
            completion.TrySetResult(new Result.PromoCode(arg0));
        }

        public void CompleteWithReview(String arg0)
        {
            completion.TrySetResult(new Result.Review(arg0));
        }
        public abstract class Result
        {
            public abstract void Match(System.Action @default, System.Action<NotificationParams> promocode, System.Action<string> review);

            public sealed class Default : Result
            {
                public override void Match(System.Action @default, System.Action<NotificationParams> promocode, System.Action<string> review) => @default();
            }

            public sealed class PromoCode : Result
            {
                private readonly NotificationParams result0;
                public PromoCode(NotificationParams arg0) { result0 = arg0; }
                public override void Match(System.Action @default, System.Action<NotificationParams> promocode, System.Action<string> review) => promocode(result0);
            }

            public sealed class Review : Result
            {
                private readonly String result0;
                public Review(String arg0) { result0 = arg0; }
                public override void Match(System.Action @default, System.Action<NotificationParams> promocode, System.Action<string> review) => review(result0);
            }
        }
    }

    /// <summary>
    /// Ten exits with no data. ProfileTabStateRunner names each handler, so the parameter names,
    /// not their positions, must stay in step with it.
    /// </summary>
    internal class ProfileTabState : State<ProfileTabState.Result>
    {
        public void CompleteWithOpenCamera()
        {
            completion.TrySetResult(new Result.OpenCamera());
        }

        public void CompleteWithOpenCart()
        {
            completion.TrySetResult(new Result.OpenCart());
        }

        public void CompleteWithOpenContacts()
        {
            completion.TrySetResult(new Result.OpenContacts());
        }

        public void CompleteWithOpenHistory()
        {
            completion.TrySetResult(new Result.OpenHistory());
        }

        public void CompleteWithOpenLogin()
        {
            completion.TrySetResult(new Result.OpenLogin());
        }

        public void CompleteWithOpenMyOrders()
        {
            completion.TrySetResult(new Result.OpenMyOrders());
        }

        public void CompleteWithOpenPrivacyPolicy()
        {
            completion.TrySetResult(new Result.OpenPrivacyPolicy());
        }

        public void CompleteWithOpenTerms()
        {
            completion.TrySetResult(new Result.OpenTerms());
        }

        public void CompleteWithOpenTutorial()
        {
            completion.TrySetResult(new Result.OpenTutorial());
        }

        public void CompleteWithOpenUserGuide()
        {
            completion.TrySetResult(new Result.OpenUserGuide());
        }
        /// <summary>
        /// Adding an exit here means adding a handler to every one of the ten overrides below and
        /// to the runner.
        /// </summary>
        public abstract class Result
        {
            public abstract void Match(System.Action opencamera, System.Action opencart, System.Action opencontacts, System.Action openhistory, System.Action openlogin, System.Action openmyorders, System.Action openprivacypolicy, System.Action openterms, System.Action opentutorial, System.Action openuserguide);

            public sealed class OpenCamera : Result
            {
                public override void Match(System.Action opencamera, System.Action opencart, System.Action opencontacts, System.Action openhistory, System.Action openlogin, System.Action openmyorders, System.Action openprivacypolicy, System.Action openterms, System.Action opentutorial, System.Action openuserguide) => opencamera();
            }

            public sealed class OpenCart : Result
            {
                public override void Match(System.Action opencamera, System.Action opencart, System.Action opencontacts, System.Action openhistory, System.Action openlogin, System.Action openmyorders, System.Action openprivacypolicy, System.Action openterms, System.Action opentutorial, System.Action openuserguide) => opencart();
            }

            public sealed class OpenContacts : Result
            {
                public override void Match(System.Action opencamera, System.Action opencart, System.Action opencontacts, System.Action openhistory, System.Action openlogin, System.Action openmyorders, System.Action openprivacypolicy, System.Action openterms, System.Action opentutorial, System.Action openuserguide) => opencontacts();
            }

            public sealed class OpenHistory : Result
            {
                public override void Match(System.Action opencamera, System.Action opencart, System.Action opencontacts, System.Action openhistory, System.Action openlogin, System.Action openmyorders, System.Action openprivacypolicy, System.Action openterms, System.Action opentutorial, System.Action openuserguide) => openhistory();
            }

            public sealed class OpenLogin : Result
            {
                public override void Match(System.Action opencamera, System.Action opencart, System.Action opencontacts, System.Action openhistory, System.Action openlogin, System.Action openmyorders, System.Action openprivacypolicy, System.Action openterms, System.Action opentutorial, System.Action openuserguide) => openlogin();
            }

            public sealed class OpenMyOrders : Result
            {
                public override void Match(System.Action opencamera, System.Action opencart, System.Action opencontacts, System.Action openhistory, System.Action openlogin, System.Action openmyorders, System.Action openprivacypolicy, System.Action openterms, System.Action opentutorial, System.Action openuserguide) => openmyorders();
            }

            public sealed class OpenPrivacyPolicy : Result
            {
                public override void Match(System.Action opencamera, System.Action opencart, System.Action opencontacts, System.Action openhistory, System.Action openlogin, System.Action openmyorders, System.Action openprivacypolicy, System.Action openterms, System.Action opentutorial, System.Action openuserguide) => openprivacypolicy();
            }

            public sealed class OpenTerms : Result
            {
                public override void Match(System.Action opencamera, System.Action opencart, System.Action opencontacts, System.Action openhistory, System.Action openlogin, System.Action openmyorders, System.Action openprivacypolicy, System.Action openterms, System.Action opentutorial, System.Action openuserguide) => openterms();
            }

            public sealed class OpenTutorial : Result
            {
                public override void Match(System.Action opencamera, System.Action opencart, System.Action opencontacts, System.Action openhistory, System.Action openlogin, System.Action openmyorders, System.Action openprivacypolicy, System.Action openterms, System.Action opentutorial, System.Action openuserguide) => opentutorial();
            }

            public sealed class OpenUserGuide : Result
            {
                public override void Match(System.Action opencamera, System.Action opencart, System.Action opencontacts, System.Action openhistory, System.Action openlogin, System.Action openmyorders, System.Action openprivacypolicy, System.Action openterms, System.Action opentutorial, System.Action openuserguide) => openuserguide();
            }
        }
    }

    /// <summary>
    /// Shared by both registration runners. Only the completed variant carries a Session.
    /// </summary>
    internal class RegistrationState : State<RegistrationState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }

        public void CompleteWithRegistrationCompleted(Session arg0)
        {
            completion.TrySetResult(new Result.RegistrationCompleted(arg0));
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close, System.Action<Session> registrationcompleted);

            public sealed class Close : Result
            {
                public override void Match(System.Action close, System.Action<Session> registrationcompleted) => close();
            }

            public sealed class RegistrationCompleted : Result
            {
                private readonly Session result0;
                public RegistrationCompleted(Session arg0) { result0 = arg0; }
                public override void Match(System.Action close, System.Action<Session> registrationcompleted) => registrationcompleted(result0);
            }
        }
    }

    /// <summary>
    /// Its single exit has no data. The two runners awaiting it send next to CheckoutStep1 or to
    /// the profile tab.
    /// </summary>
    internal class SaveCheckoutParamsState : State<SaveCheckoutParamsState.Result>
    {
        public void CompleteWithNext()
        {
            completion.TrySetResult(new Result.Next());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action next);

            public sealed class Next : Result
            {
                public override void Match(System.Action next) => next();
            }
        }
    }

    /// <summary>
    /// Its single exit always leads to the thank-you page.
    /// </summary>
    internal class SaveThankYouParamsState : State<SaveThankYouParamsState.Result>
    {
        public void CompleteWithNext()
        {
            completion.TrySetResult(new Result.Next());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action next);

            public sealed class Next : Result
            {
                public override void Match(System.Action next) => next();
            }
        }
    }

    /// <summary>
    /// Its close leads on to clearing the thank-you params.
    /// </summary>
    internal class ThankYouState : State<ThankYouState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close);

            public sealed class Close : Result
            {
                public override void Match(System.Action close) => close();
            }
        }
    }

    /// <summary>
    /// Shared by the first tutorial and the profile tutorial. Close goes home or to the profile
    /// tab, depending on the runner.
    /// </summary>
    internal class TutorialState : State<TutorialState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close);

            public sealed class Close : Result
            {
                public override void Match(System.Action close) => close();
            }
        }
    }

    /// <summary>
    /// Closes without a Session, so Checkout resumes through its overload without one.
    /// </summary>
    internal class WebChangePaypalState : State<WebChangePaypalState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close);

            public sealed class Close : Result
            {
                public override void Match(System.Action close) => close();
            }
        }
    }

    /// <summary>
    /// Mirrors OrderDetailsState: close must carry the Session back to Checkout.
    /// </summary>
    internal class WebCheckoutTermsState : State<WebCheckoutTermsState.Result>
    {
        public void CompleteWithClose(Session arg0)
        {
            completion.TrySetResult(new Result.Close(arg0));
        }
        public abstract class Result
        {
            public abstract void Match(System.Action<Session> close);

            public sealed class Close : Result
            {
                private readonly Session result0;
                public Close(Session arg0) { result0 = arg0; }
                public override void Match(System.Action<Session> close) => close(result0);
            }
        }
    }

    /// <summary>
    /// Shared by WebContacts and BadReviewWebContacts, whose runners send close to different
    /// places.
    /// </summary>
    internal class WebContactsState : State<WebContactsState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close);

            public sealed class Close : Result
            {
                public override void Match(System.Action close) => close();
            }
        }
    }

    /// <summary>
    /// Closes without data even though WebOrder received a string. MyOrders reopens with a new
    /// state.
    /// </summary>
    internal class WebOrderState : State<WebOrderState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close);

            public sealed class Close : Result
            {
                public override void Match(System.Action close) => close();
            }
        }
    }

    /// <summary>
    /// Its single exit returns to the profile tab.
    /// </summary>
    internal class WebPrivacyPolicyState : State<WebPrivacyPolicyState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close);

            public sealed class Close : Result
            {
                public override void Match(System.Action close) => close();
            }
        }
    }

    /// <summary>
    /// Its single exit returns to the profile tab. The checkout terms page uses
    /// WebCheckoutTermsState instead.
    /// </summary>
    internal class WebTermsState : State<WebTermsState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close);

            public sealed class Close : Result
            {
                public override void Match(System.Action close) => close();
            }
        }
    }

    /// <summary>
    /// Only close leaves this page. Both review variants lead to pages that return here.
    /// </summary>
    internal class WebTransactionsHistoryState : State<WebTransactionsHistoryState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }

        public void CompleteWithReviewBad()
        {
            completion.TrySetResult(new Result.ReviewBad());
        }

        public void CompleteWithReviewGood()
        {
            completion.TrySetResult(new Result.ReviewGood());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close, System.Action reviewbad, System.Action reviewgood);

            public sealed class Close : Result
            {
                public override void Match(System.Action close, System.Action reviewbad, System.Action reviewgood) => close();
            }

            public sealed class ReviewBad : Result
            {
                public override void Match(System.Action close, System.Action reviewbad, System.Action reviewgood) => reviewbad();
            }

            public sealed class ReviewGood : Result
            {
                public override void Match(System.Action close, System.Action reviewbad, System.Action reviewgood) => reviewgood();
            }
        }
    }

    /// <summary>
    /// Its single exit returns to the profile tab.
    /// </summary>
    internal class WebUserGuideState : State<WebUserGuideState.Result>
    {
        public void CompleteWithClose()
        {
            completion.TrySetResult(new Result.Close());
        }
        public abstract class Result
        {
            public abstract void Match(System.Action close);

            public sealed class Close : Result
            {
                public override void Match(System.Action close) => close();
            }
        }
    }
}
